// Stand-in for the game's HTTP server (not the real server): the zombie game's daily start and its saved rewards.
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public partial class Server
    {
        const int ZombieReward = 16;        // savereward's reward id for a zombie round
        const int AmmoPerWeaponLevel = 50;  // bullets a weapon perk level gives for the day

        /// <summary>A saved zombie round: kills, Baba (kills / 10 as the client sends it) and the weapons used.</summary>
        public sealed record ZombieRound(int Killed, int Multiple, string Weapons);

        readonly Dictionary<Account, List<(System.DateTime day, ZombieRound round)>> zombieRounds =
            new Dictionary<Account, List<(System.DateTime, ZombieRound)>>();

        void RegisterZombieActions()
        {
            OnAction(Index, "start_zombie", StartZombie);
        }

        /// <summary>start_zombie (index, GET, Bearer): the day's ammunition as "msg":"rev,uzi,shotgun,m4", computed from
        /// the weapon perk levels (perks 8 to 11), while the account has not saved a zombie round today (server time);
        /// after that an error whose msg the client shows. The lobby polls it every few seconds, so it stays
        /// answerable until the day's round is saved.</summary>
        Response StartZombie(Request request)
        {
            Account a = AccountOf(request);
            if (a == null) return Unauthorized();
            if (zombieRounds.TryGetValue(a, out var rounds) && rounds.Any(r => r.day == Now.Date))
                return Error("You have played the zombie game today. Come back tomorrow!");
            return Response.Json(Json("status", "success", "msg",
                string.Join(",", a.PerkLevels.Skip(8).Take(4).Select(level => (level * AmmoPerWeaponLevel).ToString()))));
        }

        /// <summary>savereward's zombie round (reward=16, multiple, killed, weapons), which the dedicated server sends with the
        /// player's access key.</summary>
        Response SaveZombieRound(Request request, Account a)
        {
            if (!int.TryParse(request.Field("killed"), out int killed) || !int.TryParse(request.Field("multiple"), out int multiple))
                return Error("The round's score is missing.");
            if (!zombieRounds.TryGetValue(a, out var rounds)) zombieRounds[a] = rounds = new List<(System.DateTime, ZombieRound)>();
            rounds.Add((Now.Date, new ZombieRound(killed, multiple, request.Field("weapons"))));
            return Response.Json(Json("status", "success", "msg", "Reward saved."));
        }

        // ---- test-only (in-process, never reachable over HTTP) ----

        /// <summary>Test-only: the zombie rounds saved for the account, oldest first.</summary>
        public List<ZombieRound> ZombieRounds(string email)
        {
            lock (gate) return zombieRounds.TryGetValue(Existing(email), out var rounds) ? rounds.Select(r => r.round).ToList() : new List<ZombieRound>();
        }
    }
}
