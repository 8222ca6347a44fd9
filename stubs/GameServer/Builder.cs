// Stand-in for the game's HTTP server (not the real server): the land builder's saves (savebuilding2, and the
// development build loadbuilding&develope=true answers) on the land's build profiles (made, switched and renamed through
// those two actions), the land's screenshot (buildingselfi, the profile's picture) and the builder's paid services
// (purchase_services).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>The builder's services (purchase_services' serviceid, the ids loadbuilding's pack list carries) and
        /// their price in BABA: "8" the Me Child pack.</summary>
        static readonly Dictionary<string, int> ServicePrices = new Dictionary<string, int> { ["8"] = 500 };

        void RegisterBuilderActions()
        {
            OnAction(Index, "savebuilding2", SaveBuilding);
            OnAction(Index, "buildingselfi", BuildingSelfie);
            OnAction(Index, "purchase_services", PurchaseService);
        }

        /// <summary>loadbuilding&amp;develope=true: the build last saved on the profile asked for (id), else on the
        /// active one, then "-----" and the land's info. The owner's active=true makes that profile the active one, and
        /// a profile name renames it.</summary>
        Response LoadDevelopBuilding(Request request, Land land)
        {
            LandProfile p = land.Profiles.Find(x => x.Id == request.Field("id")) ?? land.Active;
            if (p != null && land.Owner == AccountOf(request))
            {
                if (request.Field("active") == "true") land.Profiles.ForEach(x => x.Active = x == p);
                if (request.Field("profile") != "") p.Name = request.Field("profile");
            }
            return Response.Text((p?.Saved ?? "") + "-----" + LandInfo(land));
        }

        /// <summary>savebuilding2 (index, gzip=true, POST landid, landdata = Deflate + Base64 of the land string or of
        /// "empty", landpublish, id, profile, active; Bearer): the owner's build saved on the profile with that id (id "0"
        /// makes a new active profile; an existing one takes the name sent); published too when landpublish is true.</summary>
        Response SaveBuilding(Request request)
        {
            Account a = AccountOf(request);
            if (a == null) return Unauthorized();
            if (!lands.TryGetValue(request.Field("landid"), out Land land) || land.Owner != a) return Error("This land is not yours.");
            string build;
            try
            {
                using var inflater = new DeflateStream(new MemoryStream(Convert.FromBase64String(request.Field("landdata"))), CompressionMode.Decompress);
                build = new StreamReader(inflater, Encoding.UTF8).ReadToEnd();
            }
            catch (Exception e) when (e is FormatException || e is InvalidDataException)
            {
                return Error("The land data cannot be read.");
            }
            // id "0" named "empty" is the save of a land whose profiles the client has not seen: it goes to the active one.
            LandProfile p = request.Field("id") == "0" && request.Field("profile") == "empty" ? land.Active : land.Profiles.Find(x => x.Id == request.Field("id"));
            if (p == null)
            {
                land.Profiles.ForEach(x => x.Active = false);
                land.Profiles.Add(p = new LandProfile { Id = (land.Profiles.Count + 1).ToString(), Active = true });
            }
            p.Name = request.Field("profile");
            p.Saved = build == "empty" ? "" : build;
            if (request.Field("landpublish").Equals("true", StringComparison.OrdinalIgnoreCase)) p.Published = p.Saved;
            return Response.Json(Json("status", "success", "id", p.Id));
        }

        /// <summary>buildingselfi (index, GET landid, id; POST photo = Base64 of the picture; Bearer): the owner's
        /// screenshot of the land, the profile's picture: its name in the info block, served at
        /// selfies/buildings/&lt;name&gt;.jpg.</summary>
        Response BuildingSelfie(Request request)
        {
            Account a = AccountOf(request);
            if (a == null) return Unauthorized();
            if (!lands.TryGetValue(request.Field("landid"), out Land land) || land.Owner != a) return Error("This land is not yours.");
            LandProfile p = land.Profiles.Find(x => x.Id == request.Field("id")) ?? land.Active;
            if (p == null) return Error("The land has no saved build.");
            byte[] photo;
            try { photo = Convert.FromBase64String(request.Field("photo")); }
            catch (FormatException) { return Error("The photo cannot be read."); }
            p.Image = land.Id + "-" + p.Id;
            pages["selfies/buildings/" + p.Image + ".jpg"] = _ => Response.Bytes(photo, "image/jpeg");
            return Response.Json(Json("status", "success", "image", p.Image));
        }

        /// <summary>purchase_services (index, GET serviceid, assetid = land id; Bearer): the owner pays the service's
        /// price from the balance and the land holds the service (its pack id in loadbuilding's pack list).</summary>
        Response PurchaseService(Request request)
        {
            Account a = AccountOf(request);
            if (a == null) return Unauthorized();
            string service = request.Field("serviceid");
            if (!ServicePrices.TryGetValue(service, out int price)) return Error("There is no such service.");
            if (!lands.TryGetValue(request.Field("assetid"), out Land land) || land.Owner != a) return Error("This land is not yours.");
            if (land.Packs.Contains(service)) return Error("The land already has this service.");
            if (a.Balance < price) return Error("You don't have enough BABA token.");
            a.Balance -= price;
            land.Packs.Add(service);
            return Response.Json(Json("status", "success", "msg", "The service is added to your land."));
        }

        // ---- test-only (in-process, never reachable over HTTP) ----

        /// <summary>Test-only: the land's active profile holds this saved (development) build, as a save would leave it.</summary>
        public void SaveBuild(string landId, string build)
        {
            lock (gate)
            {
                if (LandOf(landId).Active == null) PublishBuild(landId, "");
                lands[landId].Active.Saved = build;
            }
        }

        /// <summary>Test-only: the active profile's saved and published builds and its picture's name.</summary>
        public (string Saved, string Published, string Image) Builds(string landId)
        {
            lock (gate)
            {
                LandProfile p = LandOf(landId).Active;
                return (p?.Saved, p?.Published, p?.Image);
            }
        }

        /// <summary>Test-only: the land's profiles as "id name active" with the build saved on each.</summary>
        public (string Profile, string Saved)[] Profiles(string landId)
        {
            lock (gate) return LandOf(landId).Profiles.Select(p => (p.Id + " " + p.Name + " " + p.Active, p.Saved)).ToArray();
        }

        /// <summary>Test-only: the land's class (landTypeConfigs' landTypeNumber, which sets its vertex and material
        /// limits).</summary>
        public void SetLandClass(string landId, int classType) { lock (gate) LandOf(landId).ClassType = classType; }
    }
}
