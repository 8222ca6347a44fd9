// Scene "1-Game", the land builder's player, light, camera and sound components (Light's panel is in
// BuilderPanels.cs): the panels of Player Animation, Player Settings, Beam Light, Camera Shot, Sound, Music, VFX and Time Of
// Day; the local player's animator controller (a state per clip the Player Animation panel lists); the main camera's
// custom blends into and out of a shot camera ("ShotCam", whose time and style CameraShotComponentCode sets); and the
// particle prefabs Resources "HomeBuilder/Vfx/<category>/<item>" of GameConfig's vfxHomeBuilder. The sound and music
// clips are files: src/Resources/HomeBuilder/Sounds/<category>/<n>.wav and HomeBuilder/Music/<category>/<n>.wav.
using System.Linq;
using Cinemachine;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>The player's clips in the Player Animation panel's order; "PlayerAnimations" = index + 1 plays one.</summary>
        static readonly (string name, float length)[] PlayerClips = { ("Wave", 2f), ("Dance", 4f), ("Clap", 1.5f) };

        /// <summary>The player's animator controller: Idle, then each clip while "PlayerAnimations" holds its number.</summary>
        static RuntimeAnimatorController PlayerAnimatorController()
        {
            var controller = new RuntimeAnimatorController().AddState("Idle", new AnimationClip { name = "Idle", wrapMode = WrapMode.Loop });
            for (int i = 0; i < PlayerClips.Length; i++)
                controller.AddState(PlayerClips[i].name, new AnimationClip { name = PlayerClips[i].name, length = PlayerClips[i].length }, 0, "PlayerAnimations", i + 1);
            return controller;
        }

        /// <summary>The particle effects of GameConfig's vfxHomeBuilder, each with its own emitter settings.</summary>
        static void RegisterComponentsMedia()
        {
            var settings = new (bool loop, float duration, float lifetime, float size, int max, float gravity)[]
                { (true, 5, 2, 0.3f, 500, 1), (true, 10, 1.5f, 0.05f, 2000, 2), (false, 2, 1, 0.5f, 100, -0.2f) };
            var items = GameConfig.Get().vfxHomeBuilder.SelectMany(c => c.VfxDetails.Select(d => c.categoryName + "/" + d.vfxName)).ToList();
            for (int i = 0; i < items.Count; i++)
            {
                var (s, item) = (settings[i % settings.Length], items[i]);
                Engine.RegisterPrefab("HomeBuilder/Vfx/" + item, () =>
                {
                    var effect = new GameObject(item.Split('/')[1]);
                    var main = effect.AddComponent<ParticleSystem>().main;
                    (main.loop, main.duration, main.startLifetime, main.startSize, main.maxParticles, main.gravityModifier) = (s.loop, s.duration, s.lifetime, s.size, s.max, s.gravity);
                    main.playOnAwake = true;
                    return effect;
                });
            }
        }

        /// <summary>The main camera's blends into and out of a shot camera (one call in BuildGame).</summary>
        static void GameComponentsMedia()
        {
            var blends = ScriptableObject.CreateInstance<CinemachineBlenderSettings>();
            var ease = new CinemachineBlendDefinition(CinemachineBlendDefinition.Style.EaseInOut, 2);
            const string any = CinemachineBlenderSettings.kBlendFromAnyCameraLabel;
            blends.m_CustomBlends = new[] { new CinemachineBlenderSettings.CustomBlend { m_From = any, m_To = "ShotCam", m_Blend = ease },
                new CinemachineBlenderSettings.CustomBlend { m_From = "ShotCam", m_To = any, m_Blend = ease } };
            GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CinemachineBrain>().m_CustomBlends = blends;
        }

        /// <summary>The group's panels (see BuilderPanels.cs's header).</summary>
        static void ComponentPanelsMedia(ComponentPanels panels)
        {
            panels.Add<PlayerAnimationComponentCodeUI>(ComponentType.PlayerAnimation, "Player", (ui, part) =>
                ui.clipsDropDown = ComponentPanels.Dropdown(part, "clipsDropDown", ui.OnComponentValueChange, PlayerClips.Select(c => c.name).ToArray()));
            panels.Add<PlayerSettingsComponentCodeUI>(ComponentType.PlayerSettings, "Player");
            panels.Add<BeamLightComponentCodeUI>(ComponentType.BeamLight, "Light", (ui, part) =>
            {
                ui.beamTypeDp = ComponentPanels.Dropdown(part, "beamTypeDp", ui.OnComponentValueChange, "Additive", "Soft Additive", "Traditional Transparency");
                foreach (var (name, max) in new[] { ("spotAngle", 179f), ("sideThickness", 10f), ("fGlare", 1f), ("bGlare", 1f), ("startDist", 10f) })
                {
                    var slider = Compose.Slider(name, ComponentPanels.Row(part, name), 0, max);
                    UnityEventTools.AddVoidPersistentListener(slider.onValueChanged, ui.OnComponentValueChange);
                    Compose.Set(ui, name, slider);
                }
                foreach (var f in new[] { "posXfiled", "posYfiled", "posZfiled", "rotXfiled", "rotYfiled", "rotZfiled" })
                    Compose.Set(ui, f, ComponentPanels.Input(part, f, ui.OnBeamLightTransformChange));
            });
            panels.Add<CameraShotComponentCodeUI>(ComponentType.CameraShot, "Camera", (ui, part) =>
            {
                ui.SetShotPosButton = Compose.Button("Set Shot", part, "Set Shot", ui.ToggleSetShotValues).GetComponent<Image>();
                ui.cameraShotUI = Compose.Ui("Shot Frame", part, active: false);
                ui.cgPosSet = Compose.Ui("Position", part).AddComponent<CanvasGroup>();
                ui.cgRotSet = Compose.Ui("Rotation", part).AddComponent<CanvasGroup>();
                foreach (var g in new[] { ui.cgPosSet, ui.cgRotSet })
                {
                    (g.interactable, g.blocksRaycasts, g.alpha) = (false, false, 0.5f);
                    foreach (var axis in "xyz")
                        Compose.Set(ui, axis + g.name + "Field", ComponentPanels.Input(g.transform, axis + g.name + "Field", ui.ChangeCameraPosOrRotFromInputField));
                }
                ui.crossfadeType = ComponentPanels.Dropdown(part, "crossfadeType", ui.OnComponentValueChange, "Soft", "Medium", "Instant");
                // Named as event fields, for their suggestor and letters-only check.
                ui.onShotTransitionFinished = ComponentPanels.Input(part, "shotFinishedEvent", ui.OnComponentValueChange);
                ui.onToSwitchBackToPlayerCamera = ComponentPanels.Input(part, "backToPlayerEvent", ui.OnComponentValueChange);
            });
            panels.Add<SoundComponentCodeUI>(ComponentType.Sound, "Sound", (ui, part) => Compose.Button("Preview", part, "Preview", ui.PreviewSound));
            panels.Add<MusicComponentCodeUI>(ComponentType.Music, "Sound", (ui, part) => Compose.Button("Preview", part, "Preview", ui.PreviewMusic));
            panels.Add<VfxComponentCodeUI>(ComponentType.VFX, "Effects", (ui, part) =>
            {
                Compose.Button("Preview", part, "Preview", ui.PreviewVFX);
                foreach (var f in new[] { "posXfiled", "posYfiled", "posZfiled", "rotXfiled", "rotYfiled", "rotZfiled", "scaleXfiled", "scaleYfiled", "scaleZfiled" })
                    Compose.Set(ui, f, ComponentPanels.Input(part, f, ui.OnParticleTransformChange));
            });
            panels.Add<TimeOfDayComponentCodeUI>(ComponentType.TimeOfDay, "Effects", (ui, part) =>
                ui.timeOfDaySelected = ComponentPanels.Dropdown(part, "timeOfDaySelected", ui.OnComponentValueChange, "Day", "Evening", "Night", "MidNight", "Dawn"));
        }
    }
}
