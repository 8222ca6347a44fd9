// Stand-in for the game's HTTP server (not the real server): the game hub's mini-games (scores, plays left, the hub's
// scoreboards), the jackpot machines and the big prize wheel.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace GameServer
{
    public partial class Server
    {
        const int PlaysPerDay = 3, BoardRows = 5, WheelPrice = 50, JackpotSymbols = 6, JackpotWinFactor = 10;
        /// <summary>The hub's mini-games in the order of its scoreboards, with their coins per Baba$.</summary>
        static readonly (int id, int coinRate)[] HubGames = { (21, 10), (20, 50) };
        /// <summary>The jackpot machines by service id and their price per spin (the client's "Hot Fire(25 $BABA)", "Spider King(50 $BABA)").</summary>
        static readonly Dictionary<int, int> JackpotPrices = new Dictionary<int, int> { [3] = 25, [4] = 50 };

        sealed class MiniGameScore
        {
            public Account Account;
            public int Game, Score, Baba, Seconds;
            public DateTime When;
        }

        readonly List<MiniGameScore> miniGameScores = new List<MiniGameScore>();
        readonly Dictionary<Account, (int service, int x, int y, int z)> jackpotDraws = new Dictionary<Account, (int, int, int, int)>();
        readonly Queue<(int x, int y, int z)> riggedJackpotDraws = new Queue<(int, int, int)>();
        readonly Dictionary<Account, int> wheelDraws = new Dictionary<Account, int>();
        readonly Dictionary<Account, List<int>> wheelPrizes = new Dictionary<Account, List<int>>();

        void RegisterMiniGameActions()
        {
            OnAction(Index, "gamehubScoreboard", Signed(GameHubScoreboard));
            OnAction(Index, "minigameStart", Signed(MiniGameStart));
            OnAction(Index, "jackpotrequest", Signed(JackpotRequest));
            OnAction(Index, "jackpotresult", Signed(JackpotResult));
            OnAction(Index, "bigprizewheelrequest", Signed(WheelRequest));
            OnAction(Index, "bigprizewheelresult", Signed(WheelResult));
        }

        Handler Signed(Func<Request, Account, Response> handler) => request =>
            AccountOf(request) is Account a ? handler(request, a) : Unauthorized();

        static int GameId(Request request, string field) => int.TryParse(request.Field(field), out int id) ? id : -1;

        int PlaysLeft(Account a, int game) =>
            PlaysPerDay - miniGameScores.Count(s => s.Account == a && s.Game == game && s.When.Date == Now.Date);

        /// <summary>"name^score|..." of a game's best players (each player's best score), best first.</summary>
        string TopPlayers(int game) => string.Join("|", miniGameScores.Where(s => s.Game == game)
            .GroupBy(s => s.Account).Select(g => (g.Key.NickName, best: g.Max(s => s.Score)))
            .OrderByDescending(p => p.best).Take(BoardRows).Select(p => p.NickName + "^" + p.best));

        int BestScore(Account a, int game) => miniGameScores.Where(s => s.Account == a && s.Game == game).Select(s => s.Score).DefaultIfEmpty(0).Max();

        /// <summary>gamehubScoreboard (GET, Bearer): one board per hub game, joined by ','.</summary>
        Response GameHubScoreboard(Request request, Account a) => Response.Text(string.Join(",", HubGames.Select(g => TopPlayers(g.id))));

        /// <summary>minigameStart (GET gameid, Bearer): "board,playsLeft,coinRate,myHighScore".</summary>
        Response MiniGameStart(Request request, Account a)
        {
            int game = GameId(request, "gameid");
            if (!HubGames.Any(g => g.id == game)) return Error("Unknown game.", 404);
            return Response.Text(TopPlayers(game) + "," + PlaysLeft(a, game) + "," + HubGames.First(g => g.id == game).coinRate + "," + BestScore(a, game));
        }

        /// <summary>savereward's mini-game result (reward = game id, code = "baba,score,seconds" XOR-ed with the access key
        /// and base64, as utils.shaderE makes it): stores the play while plays are left; the reply is the best score.</summary>
        Response SaveMiniGameReward(Request request, Account a)
        {
            int game = GameId(request, "reward");
            if (!HubGames.Any(g => g.id == game)) return Error("Unknown game.", 404);
            string[] values;
            try
            {
                byte[] data = Convert.FromBase64String(request.Field("code"));
                byte[] key = Encoding.UTF8.GetBytes(a.AccessKey);
                for (int i = 0; i < data.Length; i++) data[i] ^= key[i % key.Length];
                values = Encoding.UTF8.GetString(data).Split(',');
            }
            catch (FormatException) { return Error("The result is not readable.", 400); }
            if (values.Length != 3 || !int.TryParse(values[0], out int baba) || !int.TryParse(values[1], out int score) ||
                !int.TryParse(values[2], out int seconds) || baba < 0 || score < 0)
                return Error("The result is not readable.", 400);
            if (PlaysLeft(a, game) <= 0) return Error("You have no plays left today.", 403);
            miniGameScores.Add(new MiniGameScore { Account = a, Game = game, Score = score, Baba = Math.Min(baba, 100), Seconds = seconds, When = Now });
            return Response.Text(BestScore(a, game).ToString());
        }

        /// <summary>jackpotrequest (GET serviceid = machine, subserviceid, Bearer): charges a spin and draws the three
        /// reels' symbols (1..6) as "x,y,z"; "not enough" when the balance does not pay the spin.</summary>
        Response JackpotRequest(Request request, Account a)
        {
            int service = GameId(request, "serviceid");
            if (!JackpotPrices.TryGetValue(service, out int price)) return Response.Text("problem: unknown machine");
            if (a.Balance < price) return Response.Text("not enough balance");
            a.Balance -= price;
            var (x, y, z) = riggedJackpotDraws.Count > 0 ? riggedJackpotDraws.Dequeue()
                : (Symbol(), Symbol(), Symbol());
            jackpotDraws[a] = (service, x, y, z);
            return Response.Text(x + "," + y + "," + z);
            static int Symbol() => 1 + RandomNumberGenerator.GetInt32(JackpotSymbols);
        }

        /// <summary>jackpotresult (GET subserviceid = the machine's service id as the client sends it, Bearer): settles the
        /// account's drawn spin; three equal symbols pay the spin's price times JackpotWinFactor.</summary>
        Response JackpotResult(Request request, Account a)
        {
            if (!jackpotDraws.TryGetValue(a, out var draw) || draw.service != GameId(request, "subserviceid"))
                return Error("There is no spin to settle.");
            jackpotDraws.Remove(a);
            int won = draw.x == draw.y && draw.y == draw.z ? JackpotPrices[draw.service] * JackpotWinFactor : 0;
            a.Balance += won;
            return Response.Json(Json("status", "success", "won", won.ToString()));
        }

        /// <summary>bigprizewheelrequest (GET, Bearer): charges a spin and draws the prize index (0..14, the first ten
        /// weighted 7, the rest 6, as the wheel's table); "not enought" when the balance does not pay it.</summary>
        Response WheelRequest(Request request, Account a)
        {
            if (a.Balance < WheelPrice) return Response.Text("not enought balance");
            a.Balance -= WheelPrice;
            int roll = RandomNumberGenerator.GetInt32(100), prize = roll < 70 ? roll / 7 : 10 + (roll - 70) / 6;
            wheelDraws[a] = prize;
            return Response.Text(prize.ToString());
        }

        /// <summary>bigprizewheelresult (GET, Bearer): the drawn prize is the account's.</summary>
        Response WheelResult(Request request, Account a)
        {
            if (!wheelDraws.Remove(a, out int prize)) return Error("There is no spin to settle.");
            if (!wheelPrizes.TryGetValue(a, out var prizes)) wheelPrizes[a] = prizes = new List<int>();
            prizes.Add(prize);
            return Response.Json(Json("status", "success", "prize", prize.ToString()));
        }

        // ---- test-only (in-process, never reachable over HTTP) ----

        /// <summary>Test-only: adds to the account's $BABA balance (jackpot and wheel spins are paid from it).</summary>

        /// <summary>Test-only: a mini-game play the account finished earlier today (e.g. another player's).</summary>
        public void AddMiniGameScore(string email, int game, int score)
        {
            lock (gate) miniGameScores.Add(new MiniGameScore { Account = Existing(email), Game = game, Score = score, When = Now });
        }

        /// <summary>Test-only: the account's saved plays of a game as (score, baba, seconds), oldest first.</summary>
        public (int score, int baba, int seconds)[] MiniGameScores(string email, int game)
        {
            lock (gate) return miniGameScores.Where(s => s.Account == Existing(email) && s.Game == game).Select(s => (s.Score, s.Baba, s.Seconds)).ToArray();
        }

        /// <summary>Test-only: the symbols the next jackpot spin draws.</summary>
        public void RigNextJackpotDraw(int x, int y, int z) { lock (gate) riggedJackpotDraws.Enqueue((x, y, z)); }

        /// <summary>Test-only: the wheel prizes the account has won.</summary>
        public int[] WheelPrizesWon(string email)
        {
            lock (gate) return wheelPrizes.TryGetValue(Existing(email), out var p) ? p.ToArray() : new int[0];
        }
    }
}
