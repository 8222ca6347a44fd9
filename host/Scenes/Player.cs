// The player's own features in "1-Game": the walk and skate data of the player prefab, the skates, the jetpack
// prefabs ("JetPacks/JetPack <i>", the Resources paths of GameConfig.jetpackConfigsList) and their HUD, a
// no-jetpack zone, the teleport overlay, the selfie preview and the dance buttons.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// The number of jetpack prefabs registered below, one per index from 0 to 6 ("JetPack 0"
        /// to "JetPack 6").
        /// </summary>
        public const int JetPackCount = 7;

        static void RegisterPlayerPrefabs()
        {
            for (int i = 0; i < JetPackCount; i++)
            {
                // The name is copied into a local inside the loop so each lambda captures its own
                // value. Capturing the shared loop variable i would make every builder see 7 once
                // the loop ends.
                string name = "JetPack " + i;
                // Only the builder is registered here. JetPack(name) runs when the engine builds
                // the prefab for that path.
                Engine.RegisterPrefab("JetPacks/" + name, () => JetPack(name));
            }
        }

        /// <summary>A jetpack: its model, two flame particles, the open/close animation, a one-shot and a looping flight sound.</summary>
        static GameObject JetPack(string name)
        {
            var jetPack = new GameObject(name);
            Compose.Object("Model", jetPack).Add<MeshFilter>();
            var sfx = jetPack.Add<AudioSource>();
            // The flight loop lives on a child object with its own AudioSource. It can therefore
            // keep looping while the root's source (sfx) plays the one-shot on and off clips.
            var loop = Compose.Object("Flight Loop", jetPack).Add<AudioSource>();
            loop.clip = Resources.Load<AudioClip>("Sounds/JetPackLoop");
            loop.loop = true;
            // With automatic play off, the open animation does not run when the jetpack is
            // created. JetPackCode chooses when to play the open and close clips by the names
            // passed below.
            jetPack.Add<Animation>().playAutomatically = false;
            // Each pair names a JetPackCode member and the value it receives. The two flame
            // particle systems are children, so they follow the jetpack's transform.
            jetPack.Add<JetPackCode>(("jetOpenAnim", "JetPackOpen"), ("jetCloseAnim", "JetPackClose"),
                ("jetPackParticles", new[] { Compose.Object("Flame L", jetPack).Add<ParticleSystem>(), Compose.Object("Flame R", jetPack).Add<ParticleSystem>() }),
                ("jetPackEnableSound", Resources.Load<AudioClip>("Sounds/JetPackOn")), ("jetPackDisableSound", Resources.Load<AudioClip>("Sounds/JetPackOff")),
                ("jetPackSfxPlayer", sfx), ("jetPackFlyingLoopSound", loop));
            return jetPack;
        }

        /// <summary>The player prefab's walking and skating data (slope limits, avatar offsets, the skate states played on layer 2).</summary>
        static void PlayerFeatures(GameObject player)
        {
            // The prefab must already carry a ControllerModifier and a SkateController. Otherwise
            // these lookups return null and the field writes fail.
            var modifier = player.GetComponent<ControllerModifier>();
            var walk = Compose.Get<WalkingControlDetails>(modifier, "walkControlDetails").WalkData;
            walk.SlopeLimit = 45f;
            walk.bodyPosition = Vector3.zero;
            var skate = player.GetComponent<SkateController>().skateData;
            skate.SlopeLimit = 30f;
            // When skating, the avatar sits 0.12 units higher than when walking (zero offset), and
            // climbs slopes only up to 30 degrees instead of 45.
            skate.bodyPosition = new Vector3(0, 0.12f, 0);
            // These names must match the animation states the skate controller plays.
            skate.idleAnimName = "Skate Idle";
            skate.skateLowAnimName = "Skate Low";
            skate.skateNormalAnimName = "Skate Normal";
            skate.skateFastAnimName = "Skate Fast";
            skate.fallAnimName = "Skate Fall";
        }

        /// <summary>The scene's part: the permissions the world starts with, the skates and their button, the jetpack HUD
        /// and zone, the teleport overlay, the selfie preview and the dance buttons.</summary>
        static void GamePlayer()
        {
            var r = GameRefs;
            // Passing true makes the search include inactive objects, so the manager is found even
            // if its object starts disabled. The chained assignment sets all seven permission
            // flags to true.
            var permissions = Object.FindObjectOfType<InGamePermissionManager>(true);
            permissions.skate = permissions.selfi = permissions.canDoSimpleFeatures = permissions.canMove = permissions.canRotate =
                permissions.canJump = permissions.canSprint = true;

            r.skate = Engine.BuildAsset(() => { var s = new GameObject("Skate"); s.Add<MeshFilter>(); return s; });
            // The lambda reads ReferenceManager.Instance on each click rather than once at wiring
            // time. A controller that exists only later is therefore still reached.
            Compose.Wire(r.skateUiButtonObject.GetComponent<Button>().onClick, () => ReferenceManager.Instance.ControllerModifier.ToggleSkateByUi());

            var features = Object.FindObjectOfType<PlayerFeaturesManager>(true);
            features.gameObject.Add<AudioSource>();
            features.jetPackEnableSound = Resources.Load<AudioClip>("Sounds/JetPackEnable");
            features.jetPackRemovalSound = Resources.Load<AudioClip>("Sounds/JetPackRemoval");
            // The HUD starts hidden. The height and fuel sliders are its children, so they show
            // and hide with it.
            r.jetpackUiHud = Compose.Ui("JetPack HUD", GameHud, active: false);
            r.heightSlider = Compose.Slider("Height", r.jetpackUiHud.transform);
            r.fuelSlider = Compose.Slider("Fuel", r.jetpackUiHud.transform);
            r.energyDepleteObject = Compose.Text("Energy Depleted", GameHud, "Out of fuel", active: false).gameObject;
            r.jetPackDisabled = Compose.Text("JetPack Disabled", GameHud, "Jetpacks are not allowed here", active: false).gameObject;
            var zone = Compose.Object("No JetPack Zone");
            zone.transform.position = new Vector3(-20, 5, 0);
            // The trigger is a 10-unit cube centred at (-20, 5, 0). It spans x from -25 to -15, y
            // from 0 to 10 and z from -5 to 5. JetPackCanceler sits on the same object, which
            // receives the trigger messages.
            zone.Add<BoxCollider>(("isTrigger", true), ("size", new Vector3(10, 10, 10)));
            zone.Add<JetPackCanceler>();

            // loadingObject must already be set on the scene's PlayerFeaturesManager. The loading
            // overlay gets its CanvasGroup, and Loadinger gets the back image and text built as
            // its children.
            var loading = features.loadingObject;
            loading.Add<CanvasGroup>();
            loading.Add<Loadinger>(("backImage", Compose.Image("Back", loading.transform)), ("loadingText", Compose.Text("Text", loading.transform)));

            r.selfiSound = Compose.Object("Selfie Sound", GameHud).Add<AudioSource>();
            r.selfiSound.clip = Resources.Load<AudioClip>("Sounds/Shutter");
            r.selfiImage = Compose.RawImage("Selfie", GameHud, active: false);
            var preview = r.selfiImage.transform;
            // The question, the OK and Cancel buttons, the sending message and the spinner are
            // children of the selfie image. They stay hidden until the image is shown, and the
            // message and spinner start hidden even then.
            r.qustion = Compose.Text("Question", preview, "Share this selfie?").gameObject;
            r.okkey = Compose.Button("OK", preview, "OK").gameObject;
            r.cancelkey = Compose.Button("Cancel", preview, "Cancel").gameObject;
            r.msg = Compose.Text("Sending", preview, "Sending your selfie...", active: false).gameObject;
            r.spiner = Compose.Ui("Spinner", preview, active: false);

            // The dance list starts inactive. The Dance Button's ToggleOpen handler opens and
            // closes it.
            var dance = Compose.Ui("Dance", GameHud).Add<DanceMobileButton>(("dancesObjects", Compose.Ui("Dances", GameHud, active: false)));
            Compose.Button("Dance Button", dance.transform, "Dance", dance.ToggleOpen);
            var dances = dance.dancesObjects.transform;
            // This plain dance button is only wired, while the other three are also kept in
            // DanceMobileButton's fields.
            Compose.Button("Dance", dances, "Dance", dance.NormalDance);
            dance.danceMacaranaBtn = Compose.Button("Macarena", dances, "Macarena", dance.MacaranaDance);
            dance.danceBreakDanceBtn = Compose.Button("Break Dance", dances, "Break Dance", dance.BreakDance);
            dance.danceGangamStyleBtn = Compose.Button("Gangnam Style", dances, "Gangnam Style", dance.GangamStyleDance);
        }
    }
}
