// Scene "1-Game"'s zombie area (ZombieEvent with its canvas and tutorial cameras, the lobby monitor's two cameras, the
// lobby and match triggers, the arena's zombies with their way points), a phone's fire button and the guns on the player
// prefab. The area lies along +z from its origin (ZombieArea): lobby exit z 1.5, ZombieEvent's perk check z 3, lobby door
// z 4, lobby entry z 5, tutorial starter beside the path (x 5, z 7), match entrance z 10, match door z 11, match start
// z 13, then the arena: a zombie at z 24 patrolling across x -10..10 and a boss at z 40.
using System.Collections.Generic;
using System.Linq;
using Mirror;
using TMPro;
using UnityEngine;
using UnityEditor.Events;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>Where the zombie area lies, west beyond the graveyard: its lobby entrance faces +z.</summary>
        public static readonly Vector3 ZombieArea = new Vector3(-200, 0, 0);

        /// <summary>The layer of the zombies' bodies, the only one the guns' rays hit.</summary>
        public const int ZombieLayer = 9;

        static AudioClip ZombieClip(string name) => Resources.Load<AudioClip>("Sounds/Zombie/" + name);
        static AudioClip[] ZombieClips(params string[] names) => names.Select(ZombieClip).ToArray();

        /// <summary>A box collider standing on the ground at the position (a trigger or a solid door).</summary>
        static GameObject ZombieBox(string name, GameObject parent, Vector3 position, Vector3 size, bool trigger)
        {
            var box = Compose.Object(name, parent);
            box.transform.localPosition = position;
            box.Add<BoxCollider>(("isTrigger", trigger), ("size", size), ("center", new Vector3(0, size.y / 2, 0)));
            return box;
        }

        static void GameZombies()
        {
            var r = GameRefs;
            // The lobby clears the loaded lands (World's HomeBuilder) and hides the main chat (SessionFeatures').
            r.zombieLobbyCantEnter = Compose.Text("Zombie Lobby Cant Enter", GameHud, "You need a weapon NFT to enter the zombie lobby.", false).gameObject;
            var area = Compose.Object("Zombie Event Place");
            area.transform.position = ZombieArea;
            GameManager.PlayerMeAvatarAnimator = Compose.Object("Male Weapon Avatar", area).Add<Animator>(("m_Avatar", new Avatar { name = "Male" }));
            GameManager.PlayerWOMENAvatarAnimator = Compose.Object("Female Weapon Avatar", area).Add<Animator>(("m_Avatar", new Avatar { name = "Female" }));

            var canvas = Compose.Canvas("Zombie Canvas", area.transform).transform;
            canvas.gameObject.SetActive(false);
            var board = Compose.Ui("Zombie Message Board", canvas, false);
            var kills = Compose.Ui("Kills", canvas, false);
            var buttons = new[] { "Revolver 1", "Uzi 2", "M4 4", "Shotgun 3" }.Select(n =>
            {
                var b = Compose.Ui(n.Split(' ')[0], canvas);
                b.Add<Image>();
                Compose.Text("Key", b.transform, n.Split(' ')[1]);
                Compose.Image("Ammo", b.transform);
                return b.Add<CanvasGroup>();
            }).ToArray();
            var overlay = Compose.Image("Damage Overlay", canvas);
            var announcer = Compose.Text("Announcer", canvas, "", false);
            announcer.gameObject.Add<Animation>();
            var mrM = Compose.Ui("Mr M", canvas).Add<Animation>();
            mrM.gameObject.Add<AudioSource>();
            var music = Compose.Object("Zombie Music", area, false);
            music.Add<AudioSource>();

            var evObject = ZombieBox("Zombie Event", area, new Vector3(0, 0, 3), new Vector3(6, 3, 1), true);
            var ev = evObject.Add<ZombieEvent>(("soundPlayer", evObject.Add<AudioSource>()), ("tutPrefName", "ZombieTutorialPassed"),
                ("miscSounds", ZombieClips("Click", "Round Won", "Died", "Lobby Enter", "Lobby Exit")), ("musicSounds", ZombieClips("Zombie Music")),
                ("_zombiKillAnnouncerConfigs", new List<ZombiKillAnnouncerConfig> {
                    new ZombiKillAnnouncerConfig { counterNeed = 5, text = "Killing Spree!", audioClip = ZombieClip("Killing Spree") },
                    new ZombiKillAnnouncerConfig { counterNeed = 10, text = "Rampage!", audioClip = ZombieClip("Rampage") } }),
                ("musicPlayerObject", music), ("crosshair", Compose.Image("Zombie Crosshair", canvas, false).gameObject),
                ("msg_board", board), ("msg_board_msg", Compose.Text("Message", board.transform)),
                ("healthImage", Compose.Image("Health", canvas)), ("avatarImage", Compose.Image("Avatar", canvas)),
                ("weaponSwitchButtons", buttons), ("weaponFillShowers", buttons.Select(b => b.transform.Find("Ammo").GetComponent<Image>()).ToArray()),
                ("maleHitSound", ZombieClips("Male Hit")), ("femaleHitSound", ZombieClips("Female Hit")),
                ("canvasObject", canvas.gameObject), ("canvasTransform", canvas), ("totalZombiesKilledUiObject", kills),
                ("missionsTextUiObject", Compose.Text("Missions", canvas, "Kill zombies to collect Baba", false).gameObject),
                ("babacollectedText", Compose.Text("Baba", kills.transform, "0")), ("totalZombiesKilledText", Compose.Text("Total", kills.transform, "0")),
                ("bloodTextAnnouncer", announcer), ("mrMApeard", mrM), ("mrMApeardSounds", ZombieClips("Mr M")),
                ("healthShowerImage", overlay), ("healthShowerCanvasGroup", overlay.gameObject.Add<CanvasGroup>(("m_Alpha", 0f))),
                ("youCantPlayObject", Compose.Text("You Cant Play", canvas, "You can play the zombie game once a day.", false).gameObject),
                ("DeathPosition", Compose.Object("Death Position", area)), ("loseMotivateSounds", ZombieClips("Try Again").ToList()),
                ("tutorialCameras", Enumerable.Range(1, 4).Select(i => Compose.Object("Tutorial Camera " + i, area, false)).ToArray()));
            ev.DeathPosition.transform.localPosition = new Vector3(-10, 0, 0);
            foreach (var cam in Compose.Get<GameObject[]>(ev, "tutorialCameras")) cam.Add<Camera>();
            // The lobby's monitor: two cameras render to it in turn, five seconds each (ShiftsZombieCam).
            var monitor = new RenderTexture(256, 144, 16) { name = "Zombie Lobby Monitor" };
            var monitorCameras = new[] { Compose.Object("Monitor Camera 1", area), Compose.Object("Monitor Camera 2", area, false) };
            for (int i = 0; i < 2; i++)
            {
                monitorCameras[i].Add<Camera>().targetTexture = monitor;
                monitorCameras[i].Add<ShiftsZombieCam>(("otherCamObj", monitorCameras[1 - i]), ("TimeNeed", 5f));
            }

            // A phone's weapon controls: the fire button on the mobile UI (held, it fires), shown in the lobby in place of the
            // skate button.
            var fire = Compose.Button("Fire", r.MobileUiObject.transform, "Fire", active: false).gameObject;
            var controls = Compose.Ui("Mobile Weapon Controls", GameHud).Add<MobileDisableAutoSwitchControls>(("disableMobileObjects", new GameObject[0]),
                ("ZombieDisableObjects", new[] { r.skateUiButtonObject }), ("fireButton", fire));
            var trigger = fire.Add<EventTrigger>();
            foreach (var (type, held) in new[] { (EventTriggerType.PointerDown, true), (EventTriggerType.PointerUp, false) })
            {
                var entry = new EventTrigger.Entry { eventID = type };
                UnityEventTools.AddBoolPersistentListener(entry.callback, controls.FireZombieGame, held);
                trigger.triggers.Add(entry);
            }

            ev.blockCollider = ZombieBox("Lobby Door", area, new Vector3(0, 0, 4), new Vector3(6, 3, 0.2f), false);
            ZombieBox("Lobby Entry", area, new Vector3(0, 0, 5), new Vector3(6, 3, 1), true).Add<ZombieLobbyEntery>().ZombieEvent = ev;
            ZombieBox("Lobby Exit", area, new Vector3(0, 0, 1.5f), new Vector3(6, 3, 1), true).Add<ZombieLobbyExitery>().ZombieEvent = ev;
            ev.tutorialStarter = ZombieBox("Tutorial Starter", area, new Vector3(5, 0, 7), new Vector3(2, 3, 2), true);
            ev.tutorialStarter.Add<ZombieTutorialStarter>().ZombieEvent = ev;
            ZombieBox("Match Entrance", area, new Vector3(0, 0, 10), new Vector3(6, 3, 1), true).Add<ZombieGameEntery>().ZombieEvent = ev;
            ev.enterZombieGameCollider = ZombieBox("Match Door", area, new Vector3(0, 0, 11), new Vector3(6, 3, 0.2f), false).GetComponent<BoxCollider>();
            ZombieBox("Match Start", area, new Vector3(0, 0, 13), new Vector3(6, 3, 1), true).Add<GameStartedOnServer>();

            var hitEffect = Engine.BuildAsset(() => Effect("Zombie Blood"));
            Transform Point(string name, float x, float z)
            {
                var point = Compose.Object(name, area).transform;
                point.localPosition = new Vector3(x, 0, z);
                return point;
            }
            Zombie("Zombie", area, new Vector3(0, 0, 24), new[] { Point("Way Point West", -10, 24), Point("Way Point East", 10, 24) }, false, 100, hitEffect);
            Zombie("Zombie Boss", area, new Vector3(0, 0, 40), new[] { Point("Boss Way Point West", -10, 40), Point("Boss Way Point East", 10, 40) }, true, 1000, hitEffect);
        }

        /// <summary>A zombie as a scene network object: body collider on the zombie layer, head and body heights for the
        /// damage multipliers, a detection box with ZombiePlayerDetector, navigation agent, animator and voice.</summary>
        static void Zombie(string name, GameObject area, Vector3 position, Transform[] wayPoints, bool boss, int health, GameObject hitEffect)
        {
            var zombie = Compose.Object(name, area);
            zombie.layer = ZombieLayer;
            zombie.transform.localPosition = position;
            zombie.Add<NetworkIdentity>();
            zombie.Add<BoxCollider>(("center", new Vector3(0, 0.9f, 0)), ("size", new Vector3(0.8f, 2.2f, 0.8f)));
            zombie.Add<NavMeshAgent>();
            zombie.Add<Animator>();
            var head = Compose.Object("Head", zombie).transform;
            head.localPosition = new Vector3(0, 1.6f, 0);
            var body = Compose.Object("Body", zombie).transform;
            body.localPosition = new Vector3(0, 1f, 0);
            var detector = Compose.Object("Player Detector", zombie);
            var model = new HealthModel();
            Compose.Set(model, "Max", health);
            Compose.Set(model, "Default", health);
            var controller = zombie.Add<ZombieController>(("isBoss", boss), ("headPoint", head), ("bodyPoint", body),
                ("detectionCollider", detector.Add<BoxCollider>(("isTrigger", true), ("size", new Vector3(16, 4, 16)))),
                ("audioPlayer", zombie.Add<AudioSource>()), ("skinnedMeshRenderers", new SkinnedMeshRenderer[0]), ("wayPoints", wayPoints),
                ("health", model), ("damageSounds", ZombieClips("Zombie Hit")), ("idleClips", ZombieClips("Zombie Idle")),
                ("attackClips", ZombieClips("Zombie Attack")), ("dieClips", ZombieClips("Zombie Die")), ("comingClips", ZombieClips("Zombie Coming")),
                ("damageEffectPool", hitEffect));
            detector.Add<ZombiePlayerDetector>().zombieController = controller;
        }

        /// <summary>The guns on the player prefab: the "Skeleton" rig whose right hand holds them, PlayerGunManager's slots
        /// (0 revolver, 1 uzi, 2 m4, 3 shotgun) with their bone values, BoneIkManager on the spine, and PlayerHealth. Both
        /// managers start off like the gun manager, which switches them on and off with itself.</summary>
        static void PlayerGuns(GameObject player, PlayerGunManager guns)
        {
            var bone = player.transform;
            foreach (var name in "Skeleton/Hips/Spine/Chest/UpperChest/Right_Shoulder/Right_UpperArm/Right_LowerArm/Right_Hand".Split('/'))
                bone = Compose.Object(name, bone).transform;
            bone.localPosition = new Vector3(0.25f, 1.3f, 0.2f);
            player.Add<BoneIkManager>(("bonesConfig", new List<BoneConfig> { new BoneConfig {
                boneType = BoneType.Spine, bonePath = "Skeleton/Hips/Spine", boneTransform = player.transform.Find("Skeleton/Hips/Spine") } })).enabled = false;
            player.Add<PlayerHealth>().enabled = false;

            var tracer = Engine.BuildAsset(() => new GameObject("Bullet Tracer").Add<ProjectileGunZombie>().gameObject);
            var impact = Engine.BuildAsset(() => Effect("Bullet Impact"));
            GunModel Gun(WeaponType type, int slot, float fireRate, int damage)
            {
                var gun = Engine.BuildAsset(() =>
                {
                    var go = new GameObject(type.ToString());
                    go.transform.localPosition = new Vector3(0, 0, 0.1f);
                    var firePoint = Compose.Object("Fire Point", go).transform;
                    firePoint.localPosition = new Vector3(0, 0.05f, 0.3f);
                    return go.Add<GunBase>(("weaponType", type), ("fireRate", fireRate), ("fireRange", 60f), ("attackDamage", damage),
                        ("muzzles", new[] { Compose.Object("Muzzle", firePoint).Add<ParticleSystem>() }), ("firePoint", firePoint),
                        ("fireClip", ZombieClip(type + " Fire")), ("projectileObject", tracer), ("wallImpactObject", impact)).gameObject;
                });
                return new GunModel { gunPrefab = gun.GetComponent<GunBase>(), equipSound = ZombieClip(type + " Equip"),
                    IdleStateAnimation = type + " Idle", GunStateIntAnimation = slot + 1 };
            }
            Compose.Set(guns, "Guns", new[] { Gun(WeaponType.Revolver, 0, 0.5f, 15), Gun(WeaponType.Uzi, 1, 0.1f, 8),
                Gun(WeaponType.M4, 2, 0.15f, 12), Gun(WeaponType.Shotgun, 3, 1f, 10) });
            guns.allGunBoneValues = Enumerable.Range(0, 4).Select(slot => new AllGunBoneValues { gunBoneValues = {
                new GunBoneValues { boneType = BoneType.Spine, xRange = new Vector3(0, 5 + slot, 10 + slot) } } }).ToList();
            guns.targetLY = 1 << ZombieLayer;
        }
    }
}
