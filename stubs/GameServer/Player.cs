// Stand-in for the game's HTTP server (not the real server): the player's selfies and the jetpacks' flight values.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>The server's jetpack models in GameConfig.jetpackConfigsList order: seconds of flight, top height,
        /// acceleration and refill rate on the ground.</summary>
        static readonly (float flyTime, float height, float acceleration, float coolDownTime)[] JetpackFlight =
            Enumerable.Range(0, 7).Select(i => (6f + i, 30f + 5 * i, 1f, 4f)).ToArray();

        readonly Dictionary<string, string> selfiesByEmail = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        void RegisterPlayerActions()
        {
            OnAction(Index, "selfi", Selfie);
        }

        /// <summary>The sign-in's "jetpack": each jetpack's "flyTime,height,acceleration,coolDownTime", '|' between
        /// jetpacks (GameConfig.SetJetPackData).</summary>
        static string JetpackFlightValues() => string.Join("|", JetpackFlight.Select(j =>
            string.Join(",", new[] { j.flyTime, j.height, j.acceleration, j.coolDownTime }.Select(v => v.ToString(CultureInfo.InvariantCulture)))));

        /// <summary>selfi (index, POST photo, Bearer): keeps the account's latest selfie (a Base64 image).</summary>
        Response Selfie(Request request)
        {
            Account a = AccountOf(request);
            if (a == null) return Unauthorized();
            string photo = request.Field("photo");
            try { if (Convert.FromBase64String(photo).Length == 0) return Error("The photo is empty."); }
            catch (FormatException) { return Error("The photo is not a Base64 image."); }
            selfiesByEmail[a.Email] = photo;
            return Response.Json(Json("status", "success"));
        }

        // ---- test-only (in-process, never reachable over HTTP) ----

        /// <summary>Test-only: the account's latest selfie as sent (Base64), or null.</summary>
        public string Selfie(string email)
        {
            lock (gate) return selfiesByEmail.TryGetValue(Existing(email).Email, out string photo) ? photo : null;
        }
    }
}
