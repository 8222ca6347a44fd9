// Scene "1-Game", the places of the mini-games: the skate park (Resources "Places/SkatePart_0", loaded by its section
// near the player and by the server at start), the stadium and its ball, the Halloween graveyard quest, a balloon of
// the balloon city and the obstacle challenge's triggers; their HUD parts go under "HUD" in the main canvas.
// The player spawns at the origin: the skate park lies north (+z), the stadium east, the graveyard west and the
// balloon south.
using System.Collections.Generic;
using System.Linq;
using Mirror;
using StarterAssets;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        public static readonly Vector3 SkateParkAt = new Vector3(0, 0, 90), StadiumAt = new Vector3(40, 0, 0),
            GraveYardAt = new Vector3(-40, 0, 0), BalloonAt = new Vector3(0, 0, -44);

        static void RegisterPlaces() => Engine.RegisterPrefab("Places/SkatePart_0", SkatePark);

        static void GamePlaces()
        {
            var r = GameRefs;
            var hud = Compose.Ui("HUD", GameHud).transform;
            r.skateUIObject = Compose.Ui("Skate Race", hud, active: false);
            r.skateLeftText = Compose.Text("Time Left", r.skateUIObject.transform);
            r.skateLapText = Compose.Text("Checkpoints", r.skateUIObject.transform);
            r.skateLobbyCantEnter = Compose.Text("Skate Park Closed", hud, "The skate park needs the skate perk", active: false).gameObject;
            r.baloonLobbyEnter = Compose.Text("Balloon Lobby", hud, "Stand in the balloon to take a ride", active: false).gameObject;
            if (r.skate == null) r.skate = Engine.BuildAsset(() => new GameObject("Skate"));

            // The skate park's section loads it when the player's item interactor enters (z 40; the land detector meets
            // only the lands' orbs).
            Compose.Get<List<Sections>>(GameManager, "placeCreators").Find(s => s.sourceObjectName == "SkatePart_0").transform.position = SkateParkAt;

            Stadium();
            GraveYardQuest(hud);
            Balloon();
            Trigger("Obstacle Challenge Entry", null, new Vector3(100, 1, 100), new Vector3(6, 4, 2)).Add<ObstacleChallengeEntry>();
            Trigger("Obstacle Challenge End", null, new Vector3(100, 1, 140), new Vector3(6, 4, 2)).Add<obstacleChallengeEnd>();
        }

        /// <summary>The point on the player's feet where an owned football is carried.</summary>
        static void BallOnFeet(PlayerMovments movement)
        {
            movement._ballPositionOnFeet = Compose.Object("Ball Position", movement.gameObject).transform;
            movement._ballPositionOnFeet.localPosition = new Vector3(0, 0.2f, 0.6f);
        }

        static GameObject Trigger(string name, GameObject parent, Vector3 at, Vector3 size, bool active = true)
        {
            var go = Compose.Object(name, parent, active);
            go.transform.localPosition = at;
            go.Add<BoxCollider>(("isTrigger", true), ("size", size));
            return go;
        }

        static AudioClip Clip(string name, float seconds = 1) => AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false);

        /// <summary>
        /// The skate park: its bounds (z 65..125), the blocker for players without the skate perk, the end blocker, the
        /// entrance message, the starter, two checkpoints and the finish (the last placer), the return point (z 50)
        /// and the top-ten panel a "vccamskate" account sees.
        /// </summary>
        static GameObject SkatePark()
        {
            var root = Compose.Object("SkatePart_0");
            root.transform.position = SkateParkAt;
            root.Add<AudioSource>();
            var bounds = root.Add<BoxCollider>(("isTrigger", true), ("center", new Vector3(0, 5, 5)), ("size", new Vector3(30, 10, 60)));
            var park = root.Add<SkatePark>();
            SkatePlacer Placer(string name, float z, Vector2 time, bool starter = false, bool ender = false) =>
                Trigger(name, root, new Vector3(0, 1, z), new Vector3(30, 4, 2), active: false)
                    .Add<SkatePlacer>(("SkatePark", park), ("timeToAddRange", time), ("isStarter", starter), ("isEnder", ender));
            var finish = Placer("Finish", 25, new Vector2(15, 5), ender: true);
            finish.gameObject.Add<ParticleSystem>();
            var blocker = Compose.Object("Blocker", root, active: false);
            blocker.transform.localPosition = new Vector3(0, 5, -25);
            blocker.Add<BoxCollider>(("size", new Vector3(30, 10, 1)));
            var returnPoint = Compose.Object("Return Point", root).transform;
            returnPoint.localPosition = new Vector3(0, 0, -40);
            Compose.Set(park, "musicPlayer", Compose.Object("Music", root).Add<AudioSource>(("clip", Clip("Skate Music", 120)), ("loop", true)));
            Compose.Set(park, "blockPlayerObject", blocker);
            Compose.Set(park, "activeSkateCollider", bounds);
            Compose.Set(park, "startSkatePlacer", Placer("Start", -20, new Vector2(30, 10), starter: true));
            Compose.Set(park, "_skatePlacers", new List<SkatePlacer>
                { Placer("Checkpoint 1", 5, new Vector2(15, 5)), Placer("Checkpoint 2", 15, new Vector2(15, 5)), finish });
            Compose.Set(park, "endSkatePlacer", finish);
            Compose.Set(park, "endBlockerCollider", Trigger("End Blocker", root, new Vector3(0, 5, 25), new Vector3(30, 10, 4), active: false));
            Compose.Set(park, "returnTeleportPoint", returnPoint);
            foreach (var (field, clip) in new[] { ("collectPlacerSound", "Checkpoint"), ("startSound", "Start"), ("wondSound", "Won"), ("loseSound", "Lost") })
                Compose.Set(park, field, Clip("Skate " + clip));
            park.uiObject = Engine.BuildAsset(() =>
            {
                var panel = Compose.Ui("Skate Top Ten", null);
                var row = Compose.Ui("Row", Compose.Ui("Rows", panel.transform).transform, active: false);
                foreach (var cell in new[] { "Rank", "Name", "Wins" }) Compose.Text(cell, row.transform);
                panel.Add<SkateHighScorePanel>(("sampleUiObject", row));
                return panel;
            });
            Trigger("Skate Entrance", root, new Vector3(0, 1, -30), new Vector3(30, 4, 2)).Add<CanUse_Skate_Mag>();
            return root;
        }

        /// <summary>The stadium: the ball at its centre (kinematic until kicked), two goals and the enter/exit triggers.</summary>
        static void Stadium()
        {
            var stadium = Compose.Object("Stadium");
            stadium.transform.position = StadiumAt;
            var ball = Compose.Object("Football", stadium);
            ball.transform.localPosition = new Vector3(0, 0.3f, 0);
            ball.Add<NetworkIdentity>();
            ball.Add<Rigidbody>(("isKinematic", true));
            ball.Add<SphereCollider>(("isTrigger", true), ("radius", 0.3f));
            ball.Add<football>();
            GoalStadium Goal(string name, float z)
            {
                var goal = Compose.Object(name, stadium);
                goal.transform.localPosition = new Vector3(0, 0, z);
                return goal.Add<GoalStadium>();
            }
            stadium.Add<StadiumCode>(("musicPlayer", Compose.Object("Music", stadium).Add<AudioSource>()),
                ("soundPlayer", Compose.Object("Sounds", stadium).Add<AudioSource>()), ("sounds", new[] { Clip("Goal"), Clip("Whistle") }),
                ("_sceneContent", SceneContent.Get()), ("_gameConfig", GameConfig.Get()), ("_ballStadium", ball.Add<BallStadium>()),
                ("_goalStadium1", Goal("Goal 1", -20)), ("_goalStadium2", Goal("Goal 2", 20)));
            Trigger("Enter Stadium", stadium, new Vector3(-12, 1, 0), new Vector3(2, 4, 40)).Add<EnterStadiumCollider>();
            Trigger("Exit Stadium", stadium, new Vector3(-14, 1, 0), new Vector3(2, 4, 40)).Add<ExitStadiumCollider>();
        }

        /// <summary>
        /// The graveyard: the starter (x -40), skulls 9..0 every 4 units westwards from x -44, the soup pot south of
        /// skull 8, the ghost, day and night decor, and the quest's popup in the HUD (child 0 the progress view with
        /// three done markers, child 1 the skull count).
        /// </summary>
        static void GraveYardQuest(Transform hud)
        {
            var popup = Compose.Ui("Holloween UI", hud, active: false);
            var progress = Compose.Ui("Progress", popup.transform).transform;
            var done = new[] { 0, 1, 2 }.Select(i => Compose.Image("Done " + i, progress, active: false).gameObject).ToArray();
            var skullText = Compose.Text("Text", Compose.Ui("Skulls Found", popup.transform, active: false).transform);
            var ui = popup.Add<HolloweenUI>(("doneObjects", done), ("skullText", skullText));

            var yard = Compose.Object("GraveYard");
            yard.transform.position = GraveYardAt;
            yard.Add<AudioSource>();
            var skullsParent = Compose.Object("Skulls", yard);
            skullsParent.Add<AudioSource>(("clip", Clip("Skull Found")));
            var skulls = new List<SkullHolloween>();
            for (int n = 0; n < 10; n++)
            {
                var skull = Trigger("Skull " + n, skullsParent, new Vector3(-4 - 4 * (9 - n), 0.5f, 0), new Vector3(2, 2, 2));
                skull.Add<MeshRenderer>();
                skulls.Add(skull.Add<SkullHolloween>(("mySkullNumber", n)));
            }
            var pot = Trigger("Soup Pot", yard, new Vector3(-8, 1, -6), new Vector3(3, 4, 3));
            pot.Add<AudioSource>(("clip", Clip("Soup")));
            var sampleSkull = Compose.Object("Skull Copy", pot, active: false);
            var soup = pot.Add<HalloweenSoupCreator>(("timeNeed", 5f), ("found", false), ("smokeObject", Compose.Object("Smoke", pot, active: false)),
                ("sampleSkull", sampleSkull));
            soup.enabled = false;
            var ghost = Compose.Object("Ghost", yard, active: false);
            Compose.Object("Body", ghost).Add<SkinnedMeshRenderer>();
            ghost.Add<HalloweenGhost>(("speedRotation", 90f), ("fadeRange", new Vector2(2, 4)), ("fadeLenght", new Vector2(0.5f, 1)),
                ("onTimeLenght", new Vector2(2, 3)));
            var graveYard = yard.Add<GraveYard>(("halloweenStarter", Trigger("Starter", yard, new Vector3(0, 1, 0), new Vector3(2, 4, 8)).Add<HalloweenStarter>()),
                ("skullsObjects", skulls), ("SoupCreator", soup), ("holloweenUI", ui), ("ghostObject", ghost));
            graveYard.sounds.Add(Clip("Graveyard"));
            graveYard.dayObjects.Add(Compose.Object("Day Decor", yard));
            graveYard.nightObjects.Add(Compose.Object("Night Decor", yard, active: false));
        }

        /// <summary>A balloon of the balloon city: the lobby around it, the seat trigger beside its basket (the two fixed
        /// children; riders aboard are further children) and the landing that ends the ride (z -60).</summary>
        static void Balloon()
        {
            var city = GameRefs.ballonCity.gameObject;
            Trigger("Balloon Lobby", city, BalloonAt + new Vector3(0, 1, 4), new Vector3(16, 6, 16)).Add<baloon_msg_handler>();
            var balloon = Compose.Object("Balloon", city);
            balloon.transform.localPosition = BalloonAt;
            Compose.Object("Basket", balloon);
            Trigger("Seat", balloon, new Vector3(0, 1, 0), new Vector3(4, 4, 4)).Add<balloonTriger>();
            Trigger("Balloon Landing", city, new Vector3(0, 1, -60), new Vector3(8, 4, 2)).Add<balloonFinishedTriger>();
        }
    }
}
