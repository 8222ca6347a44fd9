// Stand-in for the game's HTTP server (not the real server): the skate park race (matches started, wins, top ten).
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>The reward source of the skate park in getrewardcount's rewardfrom.</summary>
        const string SkateRewardSource = "11";

        readonly Dictionary<Account, int> skateMatches = new Dictionary<Account, int>();
        readonly Dictionary<Account, int> skateWins = new Dictionary<Account, int>();

        void RegisterPlaceActions()
        {
            OnAction(Index, "skateStart", request => Count(request, skateMatches));
            OnAction(Index, "skatewin", request => Count(request, skateWins));
            OnAction(Index, "getrewardcount", GetRewardCount);
            OnAction(Ajax, "skatetopten", SkateTopTen);
        }

        /// <summary>skateStart / skatewin (index, Bearer; skatewin also posts the key as "accesskey"): one more
        /// match started or won by the account.</summary>
        Response Count(Request request, Dictionary<Account, int> counts)
        {
            Account a = AccountOf(request);
            if (a == null) return Unauthorized();
            counts[a] = counts.GetValueOrDefault(a) + 1;
            return Response.Json(Json("status", "success", "count", counts[a].ToString()));
        }

        /// <summary>getrewardcount (index, GET rewardfrom, Bearer): how many rewards the account earned from that
        /// source, as a plain number (source 11: skate park wins).</summary>
        Response GetRewardCount(Request request)
        {
            Account a = AccountOf(request);
            if (a == null) return Unauthorized();
            int count = request.Field("rewardfrom") == SkateRewardSource ? skateWins.GetValueOrDefault(a) : 0;
            return Response.Text(count.ToString());
        }

        /// <summary>skatetopten (ajax, Bearer): the ten accounts with most skate wins, "nickname,wins" joined by '|'.</summary>
        Response SkateTopTen(Request request)
        {
            if (AccountOf(request) == null) return Unauthorized();
            return Response.Text(string.Join("|", skateWins.Where(w => w.Value > 0).OrderByDescending(w => w.Value)
                .Take(10).Select(w => w.Key.NickName + "," + w.Value)));
        }

        // ---- test-only (in-process, never reachable over HTTP) ----

        public int SkateMatches(string email) { lock (gate) return skateMatches.GetValueOrDefault(Existing(email)); }
        public int SkateWins(string email) { lock (gate) return skateWins.GetValueOrDefault(Existing(email)); }

        /// <summary>Test-only: the account's access points (the sign-in's "accessto", e.g. "vccamskate").</summary>
        public void SetAccessPoints(string email, string accessTo) { lock (gate) Existing(email).AccessTo = accessTo; }
    }
}
