/*
 * Builds one small scene per fact with the Compose helpers, which create objects and set component
 * fields by name from name-value pairs, then runs the engine for a set time and checks the effect
 * of a single component. Each fact owns its World through a using block. Manager sets
 * gamemanager.Instance directly for the components that read it, without starting a session.
 * Timings and values in the assertions follow from the inputs each fact sets up, such as rotation
 * speeds, clip lengths and positions.
 */
using Host;
using Ricimi;
using Smiles;
using StarterAssets;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ZombieWorld.Gameplay;
using Xunit;

namespace Tests
{
    /// <summary>The small effects, each run once in the engine stand-in as its code says, on just the objects it reads.</summary>
    public class SmallEffectsTests
    {
        [Fact]
        public void VariableStateTestResetsTheSharedSpeedToTen()
        {
            using var world = new World();
            // Clearing the registry first makes the state created with 3 the only one under this
            // name; VariableStateTest then sets that same instance to 10.
            VariableState.Clear();
            var speed = new FloatVariableState("PlayerMoveSpeed", 3);

            new GameObject("Speed").AddComponent<VariableStateTest>();

            Assert.Same(speed, VariableState.Get<FloatVariableState>("PlayerMoveSpeed"));
            Assert.Equal(10f, speed.Value);
        }

        [Fact]
        public void CameraShakeJittersTheCameraThenPutsItBack()
        {
            using var world = new World();
            GameObject cam = null;
            ECCameraShakeProjectile projectile = null;
            Engine.Compose(() =>
            {
                cam = Compose.Object("Main Camera");
                cam.transform.localPosition = new Vector3(0, 1, -10);
                cam.Add<ECCameraShake>();
                Compose.Object("Hit").Add<ECCameraShakeCaller>();
                projectile = Compose.Object("Projectile").Add<ECCameraShakeProjectile>(("CamerShakeAnimator", cam.Add<Animator>()));
            });

            // One step is enough for the caller to start a shake that moves the camera away from
            // (0, 1, -10).
            Engine.Step();
            Assert.NotEqual(new Vector3(0, 1, -10), cam.transform.localPosition);
            Engine.RunFor(0.2f);
            // After 0.2 s the camera is back exactly at its starting local position.
            Assert.Equal(new Vector3(0, 1, -10), cam.transform.localPosition);

            projectile.ShakeCamera();
            // The projectile shakes through the Animator handed to its CamerShakeAnimator field,
            // by setting the CameraShakeTrigger bool.
            Assert.True(cam.GetComponent<Animator>().GetBool("CameraShakeTrigger"));
        }

        /// <summary>The scene's gamemanager, as its Awake publishes it (its session start is not part of these effects).</summary>
        static gamemanager Manager(params (string, object)[] fields)
        {
            // Sets gamemanager.Instance directly with the given fields and returns it.
            gamemanager.Instance = Compose.Object("gamemanager", (Transform)null, false).Add<gamemanager>(fields);
            return gamemanager.Instance;
        }

        [Fact]
        public void FunctionByTimeDisablesOrDestroysItsObjectAfterItsTime()
        {
            using var world = new World();
            GameObject hidden = null, gone = null;
            Engine.Compose(() =>
            {
                hidden = Compose.Object("Hidden");
                hidden.Add<FunctionByTime>(("FunctionByTimeType", FunctionByTimeType.Disable), ("time", 1f));
                gone = Compose.Object("Gone");
                gone.Add<FunctionByTime>(("FunctionByTimeType", FunctionByTimeType.Destroy), ("time", 1f));
            });

            // At 0.9 of the 1 s time both objects are untouched; 0.2 s more passes the time,
            // disabling one and destroying the other.
            Engine.RunFor(0.9f);
            Assert.True(hidden.activeSelf && gone);
            Engine.RunFor(0.2f);
            Assert.False(hidden.activeSelf);
            Assert.False(gone);
        }

        [Fact]
        public void MatarsakTurnsTowardThePlayerAndLeavesServers()
        {
            using var world = new World();
            // The speed is 90 degrees per unit of time, and the player at (10, 0, 0) lies 90
            // degrees to the right of the starting forward direction.
            Transform Matarsak() => Compose.Object("Matarsak").Add<MatarsakCode>(("speedRotation", 90f)).transform;
            Engine.Compose(() =>
            {
                var player = Compose.Object("Player", (Transform)null, false);
                player.transform.position = new Vector3(10, 0, 0);
                Compose.Object("References").Add<ReferenceManager>(("playerMovments", player.Add<PlayerMovments>()));
            });
            Transform matarsak = Matarsak();

            Engine.RunFor(0.5f);
            // After 0.5 s the turn is 90 × 0.5 = 45 degrees.
            Assert.InRange(Vector3.Angle(matarsak.forward, Vector3.forward), 44f, 46f);
            Engine.RunFor(1f);
            // After 1.5 s in all the full 90 degree turn, which needs 1 s, is done, and the
            // forward direction stays on the player.
            Assert.True(Vector3.Angle(matarsak.forward, Vector3.right) < 0.1f);

            GameConfig.Get().buildGameType = BuildGameType.Server;
            matarsak = Matarsak();
            Engine.Step();
            // In a server build the object is destroyed after one step.
            Assert.False(matarsak);
        }

        [Fact]
        public void LayerRelativeYSortsByHeightPlusEachOffset()
        {
            using var world = new World();
            GameObject body = null;
            SpriteRenderer sprite = null, hat = null;
            ParticleSystemRenderer smoke = null;
            Engine.Compose(() =>
            {
                body = Compose.Object("Body");
                body.transform.position = new Vector3(0, 3.7f, 0);
                sprite = body.Add<SpriteRenderer>();
                hat = Compose.Object("Hat", body).Add<SpriteRenderer>();
                var plus = new SpriteRendererLayerOrderPlusModel();
                Compose.Set(plus, "sr", hat);
                smoke = Compose.Object("Smoke", body).Add<ParticleSystemRenderer>();
                var smokePlus = new ParticleSystemRendererLayerOrderPlusModel();
                Compose.Set(smokePlus, "psr", smoke);
                // The hat and the smoke get their offsets through the two model arrays; left at
                // their defaults, the models add one to the order.
                body.Add<LayerRelativeY>(("SRLayerOrderPlus", new[] { plus }), ("PSRLayerOrderPlus", new[] { smokePlus }));
            });

            Engine.Step();
            // At y 3.7 the order is -3, consistent with -y cut toward zero, and the children get
            // one more: -2.
            Assert.Equal((-3, -2, -2), (sprite.sortingOrder, hat.sortingOrder, smoke.sortingOrder));
            body.transform.position = new Vector3(0, -5.2f, 0);
            Engine.Step();
            // At y -5.2 the order is 5 and the children get 6.
            Assert.Equal((5, 6, 6), (sprite.sortingOrder, hat.sortingOrder, smoke.sortingOrder));
        }

        [Fact]
        public void PlayHeadFollowsTheClipAndScrubsIt()
        {
            using var world = new World();
            AudioSource music = null;
            Slider head = null;
            PlayHeadControls controls = null;
            Engine.Compose(() =>
            {
                music = Compose.Object("Music").Add<AudioSource>();
                // A 4 s stereo clip at 44100 Hz, so the slider runs in steps of 88200 per second.
                music.clip = AudioClip.Create("Song", 44100 * 4, 2, 44100, false);
                head = Compose.Slider("PlayHead", null);
                controls = Compose.Object("PlayHeadControls").Add<PlayHeadControls>(("audioSource", music), ("slider", head));
            });

            Engine.RunFor(1f);
            // The slider's maximum is the clip's last step, 4 × 88200 - 1.
            Assert.Equal(4 * 88200 - 1, head.maxValue);
            Assert.InRange(head.value, 0.95f * 88200, 1.05f * 88200);
            head.value = 3 * 88200;
            // Scrub converts the slider back: 3 × 88200 is 3 s of clip time.
            controls.Scrub();
            Assert.Equal(3f, music.time, 3);
        }

        [Fact]
        public void ButtonsSwapTheSpriteAndOpenTheUrl()
        {
            using var world = new World();
            string logged = null;
            // The logged message captures what URLOpener reports when opening its URL.
            Application.logMessageReceived += (text, stack, type) => logged = text;
            var icon = Compose.Image("Sound", null);
            var swapper = icon.gameObject.Add<SpriteSwapper>(("enabledSprite", Resources.Load<Sprite>("On")), ("disabledSprite", Resources.Load<Sprite>("Off")));
            var url = Compose.Object("Site").Add<URLOpener>(("URL", "https://example.com/shop"));

            UIInput.Click(Compose.Button("Swap", null, "", swapper.SwapSprite));
            Assert.Equal("Off", icon.sprite.name);
            UIInput.Click(Compose.Button("Swap", null, "", swapper.SwapSprite));
            // Each click toggles the sprite, so two clicks return it from Off to On.
            Assert.Equal("On", icon.sprite.name);
            UIInput.Click(Compose.Button("Open", null, "", url.OpenURL));
            Assert.Contains("https://example.com/shop", logged);
        }

        [Fact]
        public void TooltipFadesInOnHoverAndOutOnLeave()
        {
            using var world = new World();
            var tip = Compose.Ui("Tip", null).AddComponent<CanvasGroup>();
            tip.alpha = 0;
            var icon = Compose.Image("Icon", null).gameObject;
            icon.Add<Tooltip>(("tooltip", tip.gameObject));

            UIInput.Hover(icon);
            Engine.RunFor(0.2f);
            // The tip fades fully in within 0.2 s of hovering and fully out within 0.2 s of
            // leaving.
            Assert.Equal(1f, tip.alpha);
            UIInput.Hover(null);
            Engine.RunFor(0.2f);
            Assert.Equal(0f, tip.alpha);
        }

        [Fact]
        public void SceneTransitionFadesIntoTheNamedScene()
        {
            using var world = new World();
            Engine.LoadSceneNow(Scenes.TowerDefence);
            var transition = Compose.Object("Back").Add<SceneTransition>(("scene", Scenes.Login), ("duration", 0.5f));

            UIInput.Click(Compose.Button("Back", null, "", transition.PerformTransition));
            Engine.RunFor(0.3f);
            // Partway through the 0.5 s fade the scene has not changed yet.
            Assert.Equal(Scenes.TowerDefence, SceneManager.GetActiveScene().name);
            // The new scene is loaded by the time the Transition object is gone.
            World.RunUntil(() => !Object.FindObjectOfType<Transition>(), 2, "the fade back");
            Assert.Equal(Scenes.Login, SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void PopupOpenerOpensThePopupOnTheCanvas()
        {
            using var world = new World();
            PopupOpener opener = null;
            Canvas canvas = null;
            var popup = Engine.BuildAsset(() => Compose.Object("Popup").Add<Popup>().gameObject);
            Engine.Compose(() =>
            {
                Compose.Object("References").Add<ReferenceManager>(("playerMovments", Compose.Object("Player", (Transform)null, false).Add<PlayerMovments>()));
                canvas = Compose.Canvas("Canvas");
                opener = Compose.Object("Shop").Add<PopupOpener>(("popupPrefab", popup));
            });
            // The crosshair is handed to the gamemanager so opening a popup can hide it.
            var crossHair = Compose.Image("CrossHair", canvas.transform);
            Manager(("CrossHair", crossHair), ("bill_title", Compose.Text("Title", null)));
            Engine.Step();

            UIInput.Click(Compose.Button("Open", canvas.transform, "", opener.OpenPopup));
            Popup opened = Object.FindObjectOfType<Popup>();
            Assert.Same(canvas.transform, opened.transform.parent);
            // The popup starts at zero scale under the canvas.
            Assert.Equal(Vector3.zero, opened.transform.localScale);
            Assert.False(crossHair.gameObject.activeSelf);
        }

        [Fact]
        public void ParentFitterScalesToItsParent()
        {
            using var world = new World();
            var parent = (RectTransform)Compose.Ui("Grid", null).transform;
            parent.sizeDelta = new Vector2(400, 300);
            var cell = (RectTransform)Compose.Ui("Cell", parent).transform;
            cell.sizeDelta = new Vector2(200, 100);
            cell.gameObject.Add<ParentFitter>();

            Engine.Step();
            // A 400x300 parent and a 200x100 cell give a scale of 2 by 3, with z left at 1.
            Assert.Equal(new Vector3(2, 3, 1), cell.localScale);
        }

        [Fact]
        public void ZombieBulletReachesItsTargetAndTheHudShowsAmmoAndHealth()
        {
            using var world = new World();
            var bullet = Compose.Object("Bullet").Add<BulletController>(("Damage", 25));
            bullet.Target = new Vector3(3, 0, 0);
            (int damage, Vector3 point) hit = default;
            bullet.OnReceivedTarget = (damage, point) => hit = (damage, point);
            var ammo = Compose.Slider("Clip", null, 0, 30, 30);
            var health = Compose.Slider("Health", null, 0, 100, 100);
            var ui = Compose.Object("UI").Add<UIManager>(("clipSizeSlider", ammo), ("playerHealthSlider", health));

            // The bullet deactivates itself on arrival, within 2, and reports its damage and
            // target point through OnReceivedTarget.
            World.RunUntil(() => !bullet.gameObject.activeSelf, 2, "the hit");
            Assert.Equal((25, new Vector3(3, 0, 0)), hit);
            // Its final x lies between 2 and 2.1, short of the target's 3.
            Assert.InRange(bullet.transform.position.x, 2f, 2.1f);

            ui.OnFire(29);
            ui.UpdateHealth(-5);
            // The HUD sliders read 29 after OnFire(29) and 0 after UpdateHealth(-5).
            Assert.Equal((29f, 0f), (ammo.value, health.value));
        }
    }
}
