/*
 * Tests the builder's light, beam light, sound, music, camera shot, player animation, player
 * settings, effect and time-of-day components from panel input to their effect on the played land.
 * Each test signs in with Play, places a wall and adds one component through Build, and fills the
 * panel fields. CopyMatches then checks that a pasted duplicate serializes the same settings, and
 * LeaveAndReload checks that the saved land reloads with identical save strings. After that the
 * test walks the player on and off land d36 and raises events, asserting what changed. Land and
 * LandD36 come from BuilderKit: the first is the builder's copy, the second the played land. Every
 * test ends by requiring that the engine logged no exception during the run.
 */
using System.Linq;
using Cinemachine;
using StarterAssets;
using UnityEngine;
using UnityEngine.EventSystems;
using VLB;
using Xunit;
using static Tests.BuilderKit;

namespace Tests
{
    /// <summary>The builder's player, light, camera and sound components, each built through its panel on land d36, copied,
    /// saved, reloaded and played on the land.</summary>
    public class ComponentsMediaTests
    {
        /// <summary>Places a wall on land d36, selects it and adds the component through the add menu.</summary>
        static T Build<T>(PlayerMovments player, ComponentType type) where T : Component, IComponentCodeUI
        {
            // Enter must come first: Pick, Select and AddComponent act on the builder that Enter
            // opens.
            Enter(player);
            Pick("Basic", 0, 0, 0);
            // Last is the wall Pick just placed, so on a land that already holds models the
            // component goes on the new one.
            Select(Land.BuildedObjects.Last());
            return AddComponent<T>(type);
        }

        /// <summary>The components' save strings.</summary>
        static string[] Saves(LandCode land) => land.BuildedObjects.SelectMany(m => m.attachedComponents).Select(c => c.ReturnValuesStringToSaveData()).ToArray();

        /// <summary>Duplicates the panel's component with its options menu and pastes it on the same model: the copy has the
        /// same settings (its save string after the header); then deletes the copy.</summary>
        static void CopyMatches<T>(T panel) where T : Component, IComponentCodeUI
        {
            // The pasted copy lands on the selected model, so the panel's model must still be
            // selected when this runs.
            Option(panel, "Duplicate");
            Click("HUD/Properties/Properties Panel/Components Panel/Paste Component");
            // One engine step lets the paste build the copy before attachedComponents is read.
            Engine.Step();
            var copy = PropertiesCode.Instance.SelectedObejct().attachedComponents.Last();
            // Keeps only the part from the first '{' onward, dropping the header. For example,
            // save strings "a{x" and "b{x" both reduce to "{x" and compare equal. A save string
            // without '{' would make IndexOf return -1 and Substring throw.
            string Settings(IComponentCode c) => c.ReturnValuesStringToSaveData().Substring(c.ReturnValuesStringToSaveData().IndexOf('{'));
            Assert.Equal(Settings(panel.relatedCodeComponent), Settings(copy));
            // The last panel of type T belongs to the pasted copy, so deleting it leaves the
            // original as the model's only component of that type.
            Option(Panels<T>(panel.ComponentType).Last(), "Delete");
        }

        /// <summary>Leaves the builder saving; the reloaded land has the same settings.</summary>
        static void LeaveAndReload()
        {
            // The save strings must be captured before Leave, while Land still refers to the
            // builder's models.
            var saved = Saves(Land);
            Leave();
            // Gives the land 0.2 s to be rebuilt from the save before LandD36 is read.
            Engine.RunFor(0.2f);
            Assert.Equal(saved, Saves(LandD36));
        }

        [Fact]
        public void LightAndBeamLightShineFromTheirOffsetWhenThePlayerEntersAndSwitchOnEvents()
        {
            using var world = new World();
            var player = Play(world);
            var light = Build<LightComponentCodeUI>(player, ComponentType.Light);
            // Option 0 of the light-type list is asserted later as LightType.Point.
            Assert.True(UIInput.Choose(light.lightTypeDp, 0));
            Type(light.lightIntensityAmount, "2");
            // A Y offset of 3 is what places the light at pivot plus (0, 3, 0) in the position
            // check below.
            Type(light.posYfiled, "3");
            Type(light.eventToToggleFiled, "lamp");
            CopyMatches(light);
            var beam = AddComponent<BeamLightComponentCodeUI>(ComponentType.BeamLight);
            Assert.True(UIInput.Choose(beam.beamTypeDp, 1));
            // The angle slider is set directly rather than typed; 50 comes back as the beam's
            // spotAngle.
            beam.spotAngle.value = 50;
            Type(beam.lightIntensityAmount, "3");
            Type(beam.rotXfiled, "45");
            Type(beam.enableEvent, "beam");
            Assert.True(UIInput.Click(beam.enableToggle.gameObject));
            CopyMatches(beam);
            LeaveAndReload();

            // Both components sit on the only wall, so BuildedObjects[0] finds both.
            var (l, b) = (LandD36.BuildedObjects[0].GetComponent<LightComponentCode>(), LandD36.BuildedObjects[0].GetComponent<BeamLightComponentCode>());
            // Walking off first proves the light is off while the player is away from the land.
            WalkOff(player);
            Assert.False(l.myLight.enabled);
            WalkOn(player);
            // Entering turns the point light on but leaves the beam light dark until its "beam"
            // event.
            Assert.True(l.myLight.enabled && !b.myLight.enabled);
            Assert.Equal((LightType.Point, 2f), (l.myLight.type, l.myLight.intensity));
            // Worked example: the pivot returned for (true, false), plus the typed Y of 3, gives
            // the light object's position.
            Assert.Equal(LandD36.BuildedObjects[0].GetComponent<DefaultComponentCode>().ReturnCurrentPivotPosition(true, false) + new Vector3(0, 3, 0), l.currentLightObject.transform.position);
            // "lamp" toggles the already-lit light off, and "beam" switches the beam on.
            Raise("lamp");
            Raise("beam");
            Assert.False(l.myLight.enabled);
            Assert.True(b.myLight.enabled);
            // Beam-type option 1 maps to SoftAdditive. The X angle is rounded because euler angles
            // read back as floats near 45.
            Assert.Equal((BlendingMode.SoftAdditive, 50f, 3f, 45f), (b.myLight.blendingMode, b.myLight.spotAngle, b.myLight.intensityGlobal, Mathf.Round(b.currentBeamObject.transform.eulerAngles.x)));
            // Leaving the land switches the beam off again.
            WalkOff(player);
            Assert.False(b.myLight.enabled);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void SoundPlaysOnItsEventAndMusicOnEnteringAtTheirVolumes()
        {
            using var world = new World();
            var player = Play(world);
            var sound = Build<SoundComponentCodeUI>(player, ComponentType.Sound);
            // Choosing model 1 immediately starts a preview of the clip named "2(Clone)".
            Assert.True(UIInput.Choose(sound.selectionModelDp, 1));
            var preview = ((SoundComponentCode)sound.relatedCodeComponent).soundPlayer;
            Assert.Equal((true, "2(Clone)"), (preview.isPlaying, preview.clip.name));
            // The Preview button stops the preview that the choice started.
            UIInput.Click(sound.transform.Find("Config/Preview").gameObject);
            Assert.False(preview.isPlaying);
            Type(sound.eventToPlay, "ring");
            // A volume of "50" is scaled to 0.5 times the settings' sound volume, as checked after
            // the "ring" event.
            Type(sound.volumeField, "50");
            // The loop toggle is what makes the played sound's loop true.
            UIInput.Click(sound.isLoopToggle.gameObject);
            CopyMatches(sound);
            var music = AddComponent<MusicComponentCodeUI>(ComponentType.Music);
            Assert.True(UIInput.Choose(music.selectionModelDp, 1));
            Type(music.volumeField, "40");
            Type(music.eventToDisable, "quiet");
            // With auto-play on, the music starts when the player enters, not on an event.
            UIInput.Click(music.autoPlayToggle.gameObject);
            CopyMatches(music);
            LeaveAndReload();

            // Both players come from the reloaded wall, so they reflect saved settings only.
            var (s, m) = (LandD36.BuildedObjects[0].GetComponent<SoundComponentCode>().soundPlayer, LandD36.BuildedObjects[0].GetComponent<MusicComponentCode>().soundPlayer);
            WalkOff(player);
            Assert.False(m.isPlaying);
            WalkOn(player);
            // Music option 1 plays "1(Clone)", a 3 s looping clip, at 0.4 times the settings'
            // music volume, from the typed "40".
            Assert.Equal((true, "1(Clone)", 3f, true, 0.4f * Settings.Get().musicVolume), (m.isPlaying, m.clip.name, m.clip.length, m.loop, m.volume));
            // The sound stays silent on entering and plays only on its "ring" event.
            Assert.False(s.isPlaying);
            Raise("ring");
            Assert.Equal((true, "2(Clone)", true, 0.5f * Settings.Get().soundVolume), (s.isPlaying, s.clip.name, s.loop, s.volume));
            // "quiet" is the music's disable event and stops it.
            Raise("quiet");
            Assert.False(m.isPlaying);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void CameraShotBlendsToItsShotRaisesItsFinishTogglesAndGoesBack()
        {
            using var world = new World();
            // A shot saved before the crossfade fields and the toggle event were added.
            var player = Play(world, "0;0;0;0;;;;(5,1,15);(0,0,0);(1,1,1);-1;Old;CameraShot[[1[1[{old>>{{{(1,2,3){(0,90,0){;0;Old;True;-1;*");
            // The new component goes on a freshly placed wall, index 1. The wall loaded from the
            // string above stays at index 0.
            var shot = Build<CameraShotComponentCodeUI>(player, ComponentType.CameraShot);
            var old = Land.BuildedObjects[0].GetComponent<CameraShotComponentCode>();
            // Fields absent from the older save load as a 2 s crossfade and a null toggle event,
            // while the id and position read from the string survive.
            Assert.Equal(("old", new Vector3(1, 2, 3), 2f, null), (old.eventToSwitchToShot.id, old.pos, old.timeToCrossfade, old.toggleEvent));
            // The two clicks of the set-position button bracket the typed position and rotation,
            // with 0.1 s run between them.
            Assert.True(UIInput.Click(shot.SetShotPosButton.gameObject));
            Type(shot.xPositionField, "130");
            Type(shot.yPositionField, "6");
            Type(shot.zPositionField, "10");
            Type(shot.yRotationField, "180");
            Engine.RunFor(0.1f);
            Assert.True(UIInput.Click(shot.SetShotPosButton.gameObject));
            // Crossfade option 1 becomes the Linear blend style, and "1" becomes the 1 s blend
            // time checked on every custom blend.
            Assert.True(UIInput.Choose(shot.crossfadeType, 1));
            Type(shot.timeToCrossfade, "1");
            Type(shot.eventToSwitchToShot, "shot");
            // "framed" is also the play event of the sound added next, so that sound proves the
            // finish event fired.
            Type(shot.onShotTransitionFinished, "framed");
            Type(shot.onToSwitchBackToPlayerCamera, "back");
            Type(shot.toggleEvent, "cut");
            CopyMatches(shot);
            Type(AddComponent<SoundComponentCodeUI>(ComponentType.Sound).eventToPlay, "framed");
            LeaveAndReload();
            WalkOn(player);
            Raise("shot");
            var (cam, brain) = (LandD36.shotCamera1.GetComponent<CinemachineVirtualCamera>(), Camera.main.GetComponent<CinemachineBrain>());
            // Right after "shot" the virtual camera has priority 20, sits at the typed pose, and
            // the brain is mid-blend.
            Assert.Equal((20, new Vector3(130, 6, 10), 180f, true), (cam.Priority, cam.transform.position, cam.transform.eulerAngles.y, brain.IsBlending));
            Assert.All(brain.m_CustomBlends.m_CustomBlends, b => Assert.Equal((1f, CinemachineBlendDefinition.Style.Linear), (b.m_Blend.m_Time, b.m_Blend.m_Style)));
            // Running for the 1 s crossfade lets the main camera arrive at the shot position.
            Engine.RunFor(1);
            Assert.Equal(new Vector3(130, 6, 10), Camera.main.transform.position);
            Assert.True(LandD36.BuildedObjects[1].GetComponent<SoundComponentCode>().soundPlayer.isPlaying);
            // "back" deactivates the shot camera at once; one more second later it is gone and the
            // blend has ended.
            Raise("back");
            Assert.False(cam.gameObject.activeSelf);
            Engine.RunFor(1);
            Assert.True(LandD36.shotCamera1 == null && !brain.IsBlending);
            // "cut" toggles the shot camera: the first raise brings it back active, the second
            // deactivates it.
            Raise("cut");
            Assert.True(LandD36.shotCamera1.activeSelf);
            Raise("cut");
            Assert.False(LandD36.shotCamera1.activeSelf);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void PlayerAnimationPlaysItsClipOnThePlayerRaisesItsFinishAndStops()
        {
            using var world = new World();
            var player = Play(world);
            var clap = Build<PlayerAnimationComponentCodeUI>(player, ComponentType.PlayerAnimation);
            // Clip option 2 sets the animator's PlayerAnimations integer to 3 and plays "Clap".
            Assert.True(UIInput.Choose(clap.clipsDropDown, 2));
            Type(clap.playEvent, "clap");
            Type(clap.stopEvent, "still");
            Type(clap.onFinishEvent, "clapped");
            Assert.True(UIInput.Click(clap.loopToggle.gameObject));
            CopyMatches(clap);
            // The sound's play event is the animation's finish event, so the sound tells when
            // "clapped" was raised.
            Type(AddComponent<SoundComponentCodeUI>(ComponentType.Sound).eventToPlay, "clapped");
            LeaveAndReload();
            WalkOn(player);

            var animator = player.GetComponent<Animator>();
            Raise("clap");
            Assert.Equal((3, "Clap"), (animator.GetInteger("PlayerAnimations"), animator.GetCurrentAnimatorClipInfo(0)[0].clip.name));
            var sound = LandD36.BuildedObjects[0].GetComponent<SoundComponentCode>().soundPlayer;
            // The sound must be silent while the clip is still playing.
            Assert.False(sound.isPlaying);
            Engine.RunFor(1.4f); // the clip's 1.5 s
            // After the clip ends, the parameter returns to 0, the animator is back on Idle, and
            // the finish event has started the sound.
            Assert.Equal((0, "Idle", true), (animator.GetInteger("PlayerAnimations"), animator.GetCurrentAnimatorClipInfo(0)[0].clip.name, sound.isPlaying));
            // "still" stops a clap that was just started, setting the parameter back to 0.
            Raise("clap");
            Raise("still");
            Assert.Equal(0, animator.GetInteger("PlayerAnimations"));
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void PlayerSettingsGhostsAndHidesOtherPlayersAndSwitchesToFirstPersonUntilThePlayerLeaves()
        {
            using var world = new World();
            var player = Play(world);
            // A second networked player is spawned on the land so that the collide and visibility
            // events have someone to act on.
            var other = Object.Instantiate(ReferenceManager.Instance.NetworkManager.playerPrefab, new Vector3(100, 0, 20), Quaternion.identity);
            Mirror.NetworkServer.Spawn(other);
            var settings = Build<PlayerSettingsComponentCodeUI>(player, ComponentType.PlayerSettings);
            // Assigns the six on/off event ids in pairs: collision, visibility and first person.
            foreach (var (field, id) in new[] { (settings.enableCollideEventField, "ghost"), (settings.disableCollideEventField, "solid"), (settings.enableVisibilityEventField, "hide"),
                         (settings.disableVisibilityEventField, "show"), (settings.enableFirstPersonEventField, "fps"), (settings.disableFirstPersonEventField, "tps") })
                Type(field, id);
            CopyMatches(settings);
            LeaveAndReload();
            WalkOn(player);

            // Counts inactive children too, so colliders on hidden parts still count toward being
            // solid.
            bool Solid() => other.GetComponentsInChildren<Collider>(true).All(c => c.enabled);
            bool Fps() => player.isFps && player.fpsCamera.gameObject.activeSelf && !player.followCamera.gameObject.activeSelf;
            Raise("ghost");
            // "ghost" disables the other player's colliders and makes layer 31 ignore itself.
            Assert.True(!Solid() && Physics.GetIgnoreLayerCollision(31, 31));
            Raise("hide");
            Raise("fps");
            Assert.True(!other.activeSelf && Fps());
            Raise("solid"); // while the other player is hidden
            Raise("show");
            Raise("tps");
            // Every effect is undone by its opposite event, including "solid" raised while the
            // player was hidden.
            Assert.True(Solid() && other.activeSelf && !Fps());
            Raise("fps");
            Raise("hide");
            // Leaving ends first person at once, but the other player stays hidden until the
            // land's clean-up.
            WalkOff(player);
            Assert.False(Fps());
            World.RunUntil(() => other.activeSelf, 6, "the land's clean-up to show the other player"); // it reloads 5 s after the player left
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void VfxPlaysItsEffectWithItsEmitterSettingsLoopsTogglesAndComesBackWithItsModel()
        {
            using var world = new World();
            var player = Play(world);
            var vfx = Build<VfxComponentCodeUI>(player, ComponentType.VFX);
            Engine.RunFor(0.2f); // the effect reads its prefab
            Assert.True(UIInput.Choose(vfx.particleModelDp, 1));
            Assert.Equal(("10.00", "2000"), (vfx.durationFiled.text, vfx.maxParticleFiled.text)); // Rain's settings
            // Lifetime 3 and max particles 50 replace Rain's defaults; loop stays on.
            Type(vfx.lifeTimeFiled, "3");
            Type(vfx.maxParticleFiled, "50");
            // Y offset 2 places the effect at the wall's pivot plus (0, 2, 0).
            Type(vfx.posYfiled, "2");
            Type(vfx.eventToToggleFiled, "fog");
            Open(vfx);
            Open(vfx);
            // Reopening the panel must not add the dropdown options twice, and the chosen model
            // must still show.
            Assert.Equal((2, 2, "Rain"), (vfx.particleTypeDp.options.Count, vfx.particleModelDp.options.Count, vfx.particleModelDp.captionText.text));
            CopyMatches(vfx);
            // An Activation component on the same wall hides and shows the wall on "blink", to
            // test the effect after its model returns.
            Type(AddComponent<ActivisionComponentCodeUI>(ComponentType.Activation).eventToToggleFiled, "blink");
            LeaveAndReload();
            WalkOn(player);

            var wall = LandD36.BuildedObjects[0];
            var effect = wall.GetComponent<VfxComponentCode>();
            var ps = effect.currentParticleObject;
            Assert.Equal(("Rain(Clone)", true, 3f, 50, true), (ps.name, ps.isPlaying, ps.main.startLifetime.constant, ps.main.maxParticles, ps.main.loop));
            Assert.Equal(wall.GetComponent<DefaultComponentCode>().ReturnCurrentPivotPosition() + new Vector3(0, 2, 0), ps.transform.position);
            // "fog" toggles emission off, then the next "fog" turns it back on.
            Raise("fog");
            Engine.RunFor(0.5f);
            Assert.False(effect.currentParticleObject.isEmitting);
            Raise("fog");
            Assert.True(effect.currentParticleObject.isEmitting);
            // Two "blink" events hide and show the wall; after 0.2 s the effect must be emitting
            // again.
            Raise("blink");
            Raise("blink");
            Engine.RunFor(0.2f);
            Assert.True(wall.gameObject.activeSelf && effect.currentParticleObject.isEmitting);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void TimeOfDaySetsItsPresetOnItsEventAndResetsToTheSettingsOne()
        {
            using var world = new World();
            var player = Play(world);
            var time = Build<TimeOfDayComponentCodeUI>(player, ComponentType.TimeOfDay);
            // Preset option 2 becomes time-of-day number 2: sky time 0.85, sun hidden and moon
            // shown.
            Assert.True(UIInput.Choose(time.timeOfDaySelected, 2));
            Type(time.eventToChangeTimeOfDay, "dusk");
            Type(time.eventToResetTimeOfDay, "dawn");
            CopyMatches(time);
            LeaveAndReload();
            WalkOn(player);

            var weather = WeatherManager.Instance;
            Raise("dusk");
            Assert.Equal((2, 0.85f, false, true), (LandD36.timeOfDayNumber, weather.timeOfDayController.skyTime, weather.sunObject.gameObject.activeSelf, weather.moonObject.gameObject.activeSelf));
            Raise("dawn"); // back to the settings' Day
            // Resetting stores -1 and applies the settings' Day: sky time 0.5, sun shown, moon
            // hidden.
            Assert.Equal((-1, 0.5f, true, false), (LandD36.timeOfDayNumber, weather.timeOfDayController.skyTime, weather.sunObject.gameObject.activeSelf, weather.moonObject.gameObject.activeSelf));
            Assert.Equal(0, Engine.ExceptionCount);
        }
    }
}
