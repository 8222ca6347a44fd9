// Stand-in for the game's HTTP server (not the real server): the world's billboards and goods, the NFT market,
// kicking, gift rewards and the lands with their published builds.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace GameServer
{
    /// <summary>A shop item: what a billboard advertises and buyGoods sells.</summary>
    internal sealed class Goods
    {
        public string Id, Title, Description;
        public int Price, Stock;
    }

    /// <summary>An NFT of the market: getMarketAssets answers its title, media id (the image and music names),
    /// stock and price in the token's smallest unit.</summary>
    internal sealed class MarketAsset
    {
        public string Id, Title, MediaId, Price;
        public int Stock;
    }

    /// <summary>A land: its owner (null while nobody holds it), name, token and the values loadbuilding's info block
    /// carries, with its build profiles.</summary>
    internal sealed class Land
    {
        public string Id, Name = "", TokenId = "";
        public Account Owner;
        public int ClassType, State, Baba, Xp;
        public float MaxHeight = 30;
        public readonly List<LandProfile> Profiles = new List<LandProfile>();
        public readonly List<string> Packs = new List<string>(); // the builder services bought for it (purchase_services)
        public LandProfile Active => Profiles.Find(p => p.Active);
    }

    /// <summary>One build profile of a land: "id#name#active#image" in the info block, the build saved on it and the build
    /// published from it (the land string of LandCode: records ending in '*').</summary>
    internal sealed class LandProfile
    {
        public string Id, Name, Image = "", Saved = "", Published = "";
        public bool Active;
    }

    public partial class Server
    {
        readonly Dictionary<string, Goods> goods = new Dictionary<string, Goods>(StringComparer.Ordinal);
        readonly Dictionary<string, string> boardGoods = new Dictionary<string, string>(StringComparer.Ordinal);
        readonly Dictionary<string, MarketAsset> marketAssets = new Dictionary<string, MarketAsset>(StringComparer.Ordinal);
        readonly Dictionary<string, Land> lands = new Dictionary<string, Land>(StringComparer.OrdinalIgnoreCase);

        void RegisterWorldActions()
        {
            // The shop's stock and what each board of the world advertises (board asset id → goods id); each board has
            // its picture and its QR image.
            foreach (Goods g in new[]
                     {
                         new Goods { Id = "1", Title = "Running Elixir", Description = "Run faster for a day.", Price = 100, Stock = 3 },
                         new Goods { Id = "2", Title = "Roller Skate", Description = "Skate through the city.", Price = 250, Stock = 1 },
                         new Goods { Id = "3", Title = "Catwalk Elixir", Description = "Walk like a model.", Price = 80, Stock = 5 },
                     })
                goods[g.Id] = g;
            foreach (var (board, item) in new[] { ("b1", "1"), ("b2", "2"), ("g1", "2"), ("g2", "3") })
            {
                boardGoods[board] = item;
                assets["billboards/" + board + ".png"] = Picture(400, 200, 40, 90, 160);
                assets["goods/" + board + ".jpg"] = Picture(64, 64, 0, 0, 0);
            }
            foreach (MarketAsset m in new[]
                     {
                         new MarketAsset { Id = "7", Title = "Sunset Gallery", MediaId = "107", Stock = 4, Price = "2500000000000000000000" },
                         new MarketAsset { Id = "8", Title = "Night Drive", MediaId = "108", Stock = 2, Price = "900000000000000000000" },
                     })
            {
                marketAssets[m.Id] = m;
                assets["items/token-" + m.MediaId + ".jpg"] = Picture(300, 300, 200, 120, 40);
            }
            assets["music/main/token-108.ogg"] = Encoding.ASCII.GetBytes("OggS stand-in music of Night Drive");

            OnAction(Ajax, "getBillboardDetails", BillboardDetails);
            OnAction(Index, "get_goods_details", GoodsDetails);
            OnAction(Index, "buyGoods", BuyGoods);
            OnAction(Index, "blockPlayer", BlockPlayer);
            OnAction(Net, "getMarketAssets", MarketAssetDetails);
            OnAction(Net, "allowance", _ => Response.Text("0")); // no approval reaches the stand-in: the wallet refuses transactions
            OnAction(Index, "savereward", SaveReward);
            OnAction(Index, "loadbuilding", LoadBuilding);
        }

        static byte[] Picture(int width, int height, byte r, byte g, byte b)
        {
            byte[] rgba = new byte[width * height * 4];
            for (int i = 0; i < rgba.Length; i += 4) { rgba[i] = r; rgba[i + 1] = g; rgba[i + 2] = b; rgba[i + 3] = 255; }
            return CaptchaImage.EncodePng(width, height, rgba);
        }

        Goods GoodsOnBoard(string board) =>
            boardGoods.TryGetValue(board, out string id) && goods.TryGetValue(id, out Goods g) ? g : null;

        /// <summary>getBillboardDetails (ajax, GET assetid): the board's picture and the goods it advertises, in the key
        /// order billTrig reads by position (image 7, goods 11, title 15, description 19, price 23); all empty for a
        /// board that advertises nothing.</summary>
        Response BillboardDetails(Request request)
        {
            string board = request.Field("assetid");
            Goods g = GoodsOnBoard(board);
            return Response.Json(Json("status", "success",
                "image", g == null ? "" : BaseUrl + "assets/billboards/" + board + ".png",
                "goods", g?.Id ?? "", "title", g?.Title ?? "", "description", g?.Description ?? "",
                "price", g?.Price.ToString() ?? ""));
        }

        /// <summary>get_goods_details (index, GET assetid = board ids joined by ','): "goods~title~description~price" per
        /// board, joined by '^' in the order asked.</summary>
        Response GoodsDetails(Request request) => Response.Text(string.Join("^", request.Field("assetid").Split(',').Select(board =>
        {
            Goods g = GoodsOnBoard(board);
            return g == null ? "~~~" : g.Id + "~" + g.Title + "~" + g.Description + "~" + g.Price;
        })));

        /// <summary>buyGoods (index, GET goodsid, Bearer): pays the price from the account's balance and takes one from
        /// the stock. The client matches the failure phrases "Soldout", "zero" and "You don't have enough".</summary>
        Response BuyGoods(Request request)
        {
            Account a = AccountOf(request);
            if (a == null) return Unauthorized();
            if (!goods.TryGetValue(request.Field("goodsid"), out Goods g)) return Error("There are no such goods.");
            if (g.Stock <= 0) return Error("Soldout");
            if (g.Price <= 0) return Error("The price is zero.");
            if (a.Balance < g.Price) return Error("You don't have enough BABA token.");
            a.Balance -= g.Price;
            g.Stock--;
            return Response.Json(Json("status", "success", "msg", "Your order of " + g.Title + " is placed."));
        }

        /// <summary>blockPlayer (index, GET playerid, Bearer): a security member blocks the account with that id; its next
        /// getplayerinfo says "blocked".</summary>
        Response BlockPlayer(Request request)
        {
            Account a = AccountOf(request);
            if (a == null) return Unauthorized();
            if (!("," + a.Tags + ",").Contains(",security,")) return Error("Only the security team may kick players.");
            Account target = accountsByEmail.Values.FirstOrDefault(x => x.Id.ToString() == request.Field("playerid"));
            if (target == null) return Error("There is no such player.");
            target.Blocked = true;
            return Response.Json(Json("status", "success", "msg", target.NickName + " is blocked."));
        }

        /// <summary>getMarketAssets (net, GET assetId): "title|media id|stock|price".</summary>
        Response MarketAssetDetails(Request request) =>
            marketAssets.TryGetValue(request.Field("assetId"), out MarketAsset m)
                ? Response.Text(m.Title + "|" + m.MediaId + "|" + m.Stock + "|" + m.Price)
                : Response.Text("There is no such asset.", 404);

        /// <summary>savereward (index, GET reward, Bearer): a zombie round (reward 16), a mini-game's result (with its code)
        /// or a gift pad's reward, which the game server saves for the player whose key it sends.</summary>
        Response SaveReward(Request request)
        {
            Account a = AccountOf(request);
            if (a == null) return Unauthorized();
            if (request.Field("reward") == ZombieReward.ToString()) return SaveZombieRound(request, a);
            if (request.Field("code") != "") return SaveMiniGameReward(request, a);
            if (!int.TryParse(request.Field("reward"), out int reward) || reward < 0) return Error("There is no such reward.");
            a.Rewards++;
            return Response.Json(Json("status", "success", "reward", reward.ToString()));
        }

        /// <summary>loadbuilding (index, GET landid, publish=true, Bearer): the build published from the land's active
        /// profile, then "-----" and the land's info: class type; vertex multiplier; state; baba; xp; profiles
        /// ("id#name#active#image" joined by '%'); max height; packs. With develope=true the saved build instead (Builder.cs).</summary>
        Response LoadBuilding(Request request)
        {
            if (AccountOf(request) == null) return Unauthorized();
            lands.TryGetValue(request.Field("landid"), out Land land);
            if (land == null) return Response.Text("-----0;1;0;0;0;;30;");
            if (request.Field("develope") == "true") return LoadDevelopBuilding(request, land);
            return Response.Text((land.Active?.Published ?? "") + "-----" + LandInfo(land));
        }

        static string LandInfo(Land l) => string.Join(";", l.ClassType, "1", l.State, l.Baba, l.Xp,
            string.Join("%", l.Profiles.Select(p => p.Id + "#" + p.Name + "#" + p.Active + "#" + p.Image)),
            l.MaxHeight.ToString(CultureInfo.InvariantCulture), string.Join(",", l.Packs));

        Land LandOf(string landId)
        {
            if (!lands.TryGetValue(landId, out Land land))
                lands[landId] = land = new Land { Id = landId };
            return land;
        }

        /// <summary>The account's lands as the sign-in's "lands" field: "name|landId|tokenId" joined by ','.</summary>
        string LandsListOf(Account a) =>
            string.Join(",", lands.Values.Where(l => l.Owner == a).Select(l => l.Name + "|" + l.Id + "|" + l.TokenId));

        // ---- test-only (in-process, never reachable over HTTP) ----

        /// <summary>Test-only: adds to the account's BABA balance (what purchases pay from).</summary>
        public void GiveBalance(string email, int amount) { lock (gate) Existing(email).Balance += amount; }
        public int Balance(string email) { lock (gate) return Existing(email).Balance; }
        /// <summary>Test-only: the account's tags as the sign-in sends them (e.g. "security").</summary>
        public void SetTags(string email, string tags) { lock (gate) Existing(email).Tags = tags; }
        public int RewardCount(string email) { lock (gate) return Existing(email).Rewards; }
        public int GoodsStock(string goodsId) { lock (gate) return goods[goodsId].Stock; }
        public int Id(string email) { lock (gate) return Existing(email).Id; }

        /// <summary>Test-only: the account holds the land (its sign-in lists it).</summary>
        public void GiveLand(string email, string landId, string name, string tokenId)
        {
            lock (gate)
            {
                Land land = LandOf(landId);
                land.Owner = Existing(email);
                land.Name = name;
                land.TokenId = tokenId;
            }
        }

        /// <summary>Test-only: publishes a build (LandCode's land string) on the land's active profile, making one if
        /// it has none.</summary>
        public void PublishBuild(string landId, string build)
        {
            lock (gate)
            {
                Land land = LandOf(landId);
                if (land.Active == null) land.Profiles.Add(new LandProfile { Id = "1", Name = "Main", Active = true });
                land.Active.Published = build;
            }
        }
    }
}
