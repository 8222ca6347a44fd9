// Stand-in for the game's HTTP server (not the real server): the land games of the builder's Game Starter and Prize
// components (startgame, savereward2) and the NFTs an account holds (the sign-in's nft_new).
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public partial class Server
    {
        readonly List<(Account account, string game)> landGameStarts = new List<(Account, string)>();
        readonly HashSet<(Account, string)> landGameRewards = new HashSet<(Account, string)>();
        readonly Dictionary<Account, List<(string name, int supply, string tokenId)>> ownedNfts = new Dictionary<Account, List<(string, int, string)>>();

        void RegisterLandGameActions()
        {
            OnAction(Index, "startgame", Signed(StartLandGame));
            OnAction(Index, "savereward2", Signed(SaveLandGameReward));
        }

        /// <summary>The land whose published build holds the Prize with this id (a land game's id: the component header
        /// "Prize[name[id[order"), or null.</summary>
        Land LandOfGame(string game) => lands.Values.FirstOrDefault(l => game != "" &&
            (l.Active?.Published ?? "").Split(';', '%').Any(c => c.StartsWith("Prize[") && c.Split('[').ElementAtOrDefault(2) == game));

        /// <summary>startgame (index, GET gameid, Bearer): the player starts the land game.</summary>
        Response StartLandGame(Request request, Account a)
        {
            if (LandOfGame(request.Field("gameid")) == null) return Error("There is no such game.");
            landGameStarts.Add((a, request.Field("gameid")));
            return Response.Json(Json("status", "success"));
        }

        /// <summary>savereward2 (index, GET gameid, Bearer): the land's prize (its baba and xp) for a player who started its
        /// game, once per player.</summary>
        Response SaveLandGameReward(Request request, Account a)
        {
            string game = request.Field("gameid");
            Land land = LandOfGame(game);
            if (land == null) return Error("There is no such game.");
            if (!landGameStarts.Contains((a, game))) return Error("You did not start this game.");
            if (!landGameRewards.Add((a, game))) return Error("You already got this prize.");
            a.Balance += land.Baba;
            a.Xp += land.Xp;
            a.Rewards++;
            return Response.Json(Json("status", "success", "baba", land.Baba.ToString(), "xp", land.Xp.ToString()));
        }

        /// <summary>The account's NFTs as the sign-in's nft_new: a JSON list of {AssetName, Supply, TokenId}.</summary>
        string NftsOf(Account a) => ownedNfts.TryGetValue(a, out var nfts)
            ? JsonArray(nfts.Select(n => Json("AssetName", n.name, "Supply", n.supply.ToString(), "TokenId", n.tokenId))) : "";

        // ---- test-only (in-process, never reachable over HTTP) ----

        /// <summary>Test-only: the land's prize is verified (state 1) with these rewards.</summary>
        public void VerifyLandPrize(string landId, int baba, int xp)
        {
            lock (gate)
            {
                Land land = LandOf(landId);
                (land.State, land.Baba, land.Xp) = (1, baba, xp);
            }
        }

        /// <summary>Test-only: the land games the account started, in order.</summary>
        public string[] LandGameStarts(string email)
        {
            lock (gate) return landGameStarts.Where(s => s.account == Existing(email)).Select(s => s.game).ToArray();
        }

        /// <summary>Test-only: the account holds the NFT (Supply 0: one it held).</summary>
        public void GiveNft(string email, string name, int supply, string tokenId)
        {
            lock (gate)
            {
                Account a = Existing(email);
                if (!ownedNfts.ContainsKey(a)) ownedNfts[a] = new List<(string, int, string)>();
                ownedNfts[a].Add((name, supply, tokenId));
            }
        }
    }
}
