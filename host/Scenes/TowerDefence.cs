// Scene "TowerDefence": the tower-defence round (Tower, StaticWave, Entities, HUDScreenState) composed from the
// game's classes. No scene or mini-game name of the game holds it, so the host registers it as its own scene,
// started with `dotnet run --project host -- --tower-defence`. Two waves of three entities walk a path past one
// tower placement; the HUD builds, upgrades and removes towers.
using Entities;
using ScreensState;
using UIs.HUD;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        public const string TowerDefence = "TowerDefence";

        static void RegisterTowerDefence()
        {
            // BuildTowerDefence runs when this scene is built. The Healthbar prefab is registered
            // under the type's own name, so it can be found by nameof(Healthbar).
            Engine.RegisterScene(TowerDefence, 2, BuildTowerDefence);
            Engine.RegisterPrefab(nameof(Healthbar), () =>
            {
                // The root is sized to 1920 by 1080, the same size the scene's canvas gets in
                // BuildTowerDefence.
                var root = Compose.Ui(nameof(Healthbar), null);
                ((RectTransform)root.transform).sizeDelta = new Vector2(1920, 1080);
                var panel = Compose.Ui("Panel", root.transform, false);
                // Healthbar's "panel" and "valueImg" fields are set by name. The value image is a
                // child of the panel, which starts inactive.
                root.Add<Healthbar>(("panel", panel.transform), ("valueImg", Compose.Image("Value", panel.transform)));
                return root;
            });
        }

        static void BuildTowerDefence()
        {
            // The assets are built first because the HUD needs the card and the enemy pool needs
            // the enemy prefab.
            var (card, enemy) = TowerDefenceAssets();

            // The camera is tagged "MainCamera" so Camera.main finds it. It sits at z = -10 and
            // looks toward the z = 0 plane, where the path points and the placement lie.
            var camera = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            camera.orthographic = true;
            camera.transform.position = new Vector3(0, 0, -10);

            var root = Compose.Object("TowerDefence");
            root.Add<GameRoot>();
            var canvas = Compose.Canvas("Canvas", root.transform);
            ((RectTransform)canvas.transform).sizeDelta = new Vector2(1920, 1080);
            var hud = Compose.Ui("HUD", canvas.transform);
            var buildPanel = Compose.Ui("BuildPanel", hud.transform);
            var towerPanel = Compose.Ui("TowerPanel", hud.transform);
            // The cards array and the cardButtons array each hold one entry: the single tower card
            // and its single "Tower" button. The upgrade and remove buttons sit in the tower
            // panel.
            hud.Add<HUDScreenState>(("buildPanel", buildPanel), ("cards", new[] { card }),
                ("cardButtons", new[] { Compose.Button("Card", buildPanel.transform, "Tower") }),
                ("towerPanel", towerPanel), ("upgradeBtn", Compose.Button("Upgrade", towerPanel.transform, "Upgrade")),
                ("removeBtn", Compose.Button("Remove", towerPanel.transform, "Remove")));

            var pool = new Pool<Entity2D>();
            Compose.Set(pool, "_parent", Compose.Object("Enemies", canvas.transform).transform);
            Compose.Set(pool, "_prefab", enemy);
            // This one spawner is shared: every wave built by Wave below lists it as its only
            // spawner.
            var spawner = Compose.Object("Spawner", root).Add<EntitySpawner>(("pool", pool));

            var path = Compose.Object("WayPoint", root);
            // The indicator starts inactive and gets an Animator here. Its WaveIndicator is added
            // in the WayPoint call below.
            var indicator = Compose.Object("Indicator", path, false);
            indicator.Add<Animator>();
            // Each point is a child of the path at y = -2. Start at x = -10 and End at x = 10 give
            // a 20-unit straight path along x.
            Transform Point(string name, float x)
            {
                var point = Compose.Object(name, path).transform;
                point.position = new Vector3(x, -2, 0);
                return point;
            }
            path.Add<WayPoint>(("Indicator", indicator.Add<WaveIndicator>()), ("waypoints", new[] { Point("Start", -10), Point("End", 10) }));

            var placement = Compose.Object("Placement", Compose.Object("Placements", root));
            // The placement sits at x = 0, midway between Start and End, and three units above the
            // path's y = -2.
            placement.transform.position = new Vector3(0, 1, 0);
            placement.Add<TowerPlacement>(("buildingAnimation", Compose.Object("Building", placement, false)));
            placement.Add<BoxCollider>();

            // Each wave spawns 3 entities at spawnRate 1 from the shared spawner along this path.
            // It gets fresh, empty start and complete events and has waitForDeathMembers set.
            StaticWave Wave(string name, bool active) => Compose.Object(name, root, active).Add<StaticWave>(
                ("count", 3), ("spawnRate", 1f), ("wayPoints", path.GetComponent<WayPoint>()), ("spawners", new[] { spawner }),
                ("onStart", new UnityEvent()), ("onComplete", new UnityEvent()), ("waitForDeathMembers", true));
            // The receiver is evaluated first, so Wave1 (active) is created before Wave2
            // (inactive). Wave2 is then linked as Wave1's next wave.
            Wave("Wave1", true).SetNextWave(Wave("Wave2", false));
        }

        /// <summary>The round's prefabs: a homing bullet, a tower card of two levels and an enemy with a health bar.</summary>
        static (TowerCard card, Entity2D enemy) TowerDefenceAssets()
        {
            // The card is a runtime instance, not an asset file.
            var card = ScriptableObject.CreateInstance<TowerCard>();
            // This is assigned only inside the BuildAsset callback, so it is still null at the
            // return unless that callback has run.
            Entity2D enemy = null;
            Engine.BuildAsset(() =>
            {
                // The single bullet prefab has no muzzle or explotions particles. Every tower
                // level's pool uses it.
                var bullet = Compose.Object("Bullet").Add<Bullet>(("muzzle", new ParticleSystem[0]),
                    ("explotions", new ParticleSystem[0]), ("moveSpeed", 30f));
                var towers = new GameObject[2];
                // The loop index is each tower's level, so towers[0] is level 0 and towers[1] is
                // level 1. Each level gets its own bullet pool and one FirePoint child.
                for (int level = 0; level < towers.Length; level++)
                {
                    towers[level] = Compose.Object("Tower" + level);
                    var bullets = new Pool<Bullet>();
                    Compose.Set(bullets, "_prefab", bullet);
                    towers[level].Add<Tower>(("Card", card), ("level", level), ("bulletPool", bullets),
                        ("firePoints", new[] { Compose.Object("FirePoint", towers[level]).transform }));
                    towers[level].Add<BoxCollider>();
                }
                card.towers = towers;

                var go = Compose.Object("Enemy");
                // The same HealthModule is handed to both Entity2D and HealthbarEntity.
                var health = go.Add<HealthModule>();
                enemy = go.Add<Entity2D>(("Health", health), ("moveSpeed", 2f),
                    ("dieAudio", go.Add<AudioPlayer>(("clips", new AudioClip[0]))));
                go.Add<EntityWaypointInput>();
                go.Add<HealthbarEntity>(("healthModule", health));
                return go;
            });
            // Property and PropertyPercent are set by field name after the BuildAsset call.
            Compose.Set(card, "Property", new TowerProperty(new Vector2(.3f, .5f), 8f, new Vector2Int(3, 5), 70));
            Compose.Set(card, "PropertyPercent", new TowerPropertyPercent());
            return (card, enemy);
        }
    }
}
