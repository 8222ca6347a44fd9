/*
 * Tests the builder's motion and physics components (follow, teleport, rigid body, force, grab,
 * look-at, rotate-around, set-position, parent and transform) on land d36. Each test places walls
 * in the builder with OneWall or Wall and fills the component panel. It then leaves, walks on the
 * land, and raises events or runs time while asserting positions, rotations, parents and bodies.
 * Listen, called after Leave and before WalkOn, records the event ids the played land dispatches,
 * in order. Most tests finish with Reloaded, which re-enters the builder and checks that the
 * component's saved fields came back. World coordinates are fixed: a wall placed with Pick stands
 * at (125, 0.5, 29.5).
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using StarterAssets;
using static Tests.BuilderKit;

namespace Tests
{
    /// <summary>The builder's motion and physics components on land d36, each built through its panel, played on the land
    /// and reloaded.</summary>
    public class ComponentsMotionTests
    {
        /// <summary>A component hearing the land's events (the game's SetPosition with its event handling replaced).</summary>
        class Ear : SetPositionComponentCode, IComponentCode
        {
            /// <summary>
            /// Event ids in arrival order; tests compare this list against the expected sequence.
            /// </summary>
            public readonly List<string> heard = new List<string>();
            /// <summary>
            /// Because Ear lists IComponentCode again in its base list, calls through that
            /// interface map to this hiding method instead of the base's handler.
            /// </summary>
            public new void HandleEvent(EventComponent e) => heard.Add(e.id);
        }

        /// <summary>Puts an ear on the land's first model.</summary>
        static List<string> Listen()
        {
            // Reads LandD36, the played land, which is why Listen must run after Leave.
            var model = LandD36.BuildedObjects[0];
            var ear = model.gameObject.AddComponent<Ear>();
            // Set by hand because the component is added in code, not through a panel.
            ear.ComponentType = ComponentType.SetPosition;
            // Added to the model's component list alongside the components the land loaded, which
            // lets the land's events reach it.
            model.attachedComponents.Add(ear);
            return ear.heard;
        }

        /// <summary>Signs in holding land d36, enters its builder and places one wall, selected; returns the player.</summary>
        static PlayerMovments OneWall(World world)
        {
            var player = Play(world);
            Enter(player);
            Pick("Basic", 0, 0, 0);
            // Single also asserts that the land holds exactly one model.
            Select(Land.BuildedObjects.Single());
            return player;
        }

        /// <summary>Enters the builder again (the build reloaded from the stand-in) and returns the model's component.</summary>
        static T Reloaded<T>(PlayerMovments player, int model = 0)
        {
            // Re-entering rebuilds Land from its save, so the returned component shows only what
            // was saved.
            Enter(player);
            return Land.BuildedObjects[model].GetComponent<T>();
        }

        /// <summary>Places a wall and moves it to x (along the land, from its west edge) through its Default panel; the
        /// walls stand at the land's north side.</summary>
        static void Wall(float x)
        {
            Pick("Basic", 0, 0, 0);
            // Last is the wall just placed; Properties and the Default panel then edit that one.
            Select(Land.BuildedObjects.Last());
            Properties();
            var position = Panels<DefaultComponentUI>(ComponentType.Default).Single();
            Open(position);
            // Wall(15) puts a wall at world x 125, the target position that the set-position test
            // finds.
            Type(position.xPositionField, x.ToString());
        }

        [Fact]
        public void FollowMovesTheModelToThePlayerRaisingItsStartAndReachedEvents()
        {
            using var world = new World();
            var player = OneWall(world);
            var follow = AddComponent<FollowComponentCodeUi>(ComponentType.Follow);
            // Speed 4 m/s: after 0.5 s the wall has moved 2 m toward the player, from z 29.5 to
            // 27.5, keeping its 0.5 height.
            Type(follow.speedField, "4");
            Type(follow.onStartFollowEvent, "go");
            Type(follow.OnEndFollowEvent, "there");
            Leave();
            // Attached after Leave, so "go" is heard when the follow starts on the played land.
            var heard = Listen();
            WalkOn(player);
            Engine.RunFor(0.5f);
            var wall = LandD36.BuildedObjects.Single().transform;
            Assert.Equal("go", string.Join(",", heard));
            Assert.Equal(0, Vector3.Distance(wall.position, new Vector3(125, 0.5f, 27.5f)), 0.2); // 4 m/s, height kept
            Engine.RunFor(4);
            // After 4 more seconds the wall has stopped 1.5 m from the player's hip, and the
            // reached event has followed the start.
            Assert.Equal(1.5f, Vector3.Distance(wall.position, player.hipTransform.position), 0.1);
            Assert.Equal(new[] { "go", "there" }, heard);

            var code = Reloaded<FollowComponentCode>(player);
            Assert.Equal((4f, "go", "there"), (code.speed, code.startFollowEvent.id, code.reachedFollowEvent.id));
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void TeleportTakesThePlayerToThePointRecordedWithTheDummyTurnedAndRaisesItsEndEvent()
        {
            using var world = new World();
            var player = OneWall(world);
            var teleport = AddComponent<TeleportComponentCodeUI>(ComponentType.Teleport);
            Type(teleport.startTeleport, "jump");
            Type(teleport.onTeleportEnd, "landed");
            // The typed rotation of 90 is the dummy's Y angle and the player's heading after the
            // teleport.
            Type(teleport.rotation, "90");
            Assert.True(UIInput.Click(teleport.dummyImageSetting.gameObject)); // records where the builder camera looks
            Engine.RunFor(0.1f);
            // While recording, the dummy stands where the builder camera points and the button
            // turns red.
            Assert.Equal((new Vector3(125, 0.5f, 29.5f), new Vector3(0, 90, 0), Color.red), (teleport.dummy.transform.position, teleport.dummy.transform.eulerAngles, teleport.dummyImageSetting.color));
            // The second click ends the recording.
            UIInput.Click(teleport.dummyImageSetting.gameObject);
            Leave();
            var heard = Listen();
            WalkOn(player);
            Raise("jump");
            Engine.RunFor(0.2f);
            // The player is moved to the dummy's x and z and turned to 90 degrees.
            Assert.Equal((125f, 29.5f, 90f), (player.transform.position.x, player.transform.position.z, player.transform.eulerAngles.y));
            // The start event "jump" is heard first, then the end event "landed".
            Assert.Equal(new[] { "jump", "landed" }, heard);
            var code = Reloaded<TeleportComponentCode>(player);
            Assert.Equal((new Vector3(125, 0.5f, 29.5f), new Vector3(0, 90, 0), "jump", "landed"), (code.pos, code.rot, code.startTeleport.id, code.onTeleportEnd.id));
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void RigidBodyGivesTheModelItsBodyUntilItsOffEventDestroysIt()
        {
            using var world = new World();
            var player = OneWall(world);
            var panel = AddComponent<RigidbodyComponentCodeUI>(ComponentType.RigidBody);
            Type(panel.mass, "2");
            Type(panel.drag, "0.5");
            Type(panel.bounce, "0.8");
            Type(panel.friction, "0.2");
            Type(panel.eventToDisableFiled, "calm");
            // The X position and Y rotation toggles become the body's FreezePositionX and
            // FreezeRotationY constraints.
            UIInput.Click(panel.freezXpos.gameObject);
            UIInput.Click(panel.freezYrot.gameObject);
            Assert.Null(Land.BuildedObjects.Single().GetComponent<Rigidbody>()); // no body while building
            Leave();
            WalkOn(player);
            // After half a second the body exists and the wall is already falling faster than 1
            // m/s under gravity.
            Engine.RunFor(0.5f);
            var body = LandD36.BuildedObjects.Single().GetComponent<Rigidbody>();
            Assert.Equal((2f, 0.5f, RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotationY), (body.mass, body.drag, body.constraints));
            Assert.True(body.velocity.y < -1 && body.useGravity);
            // "calm" destroys the Rigidbody rather than disabling it.
            Raise("calm");
            Assert.Null(LandD36.BuildedObjects.Single().GetComponent<Rigidbody>());

            var code = Reloaded<RigidbodyComponentCode>(player);
            Assert.Equal((2f, 0.5f, 0.8f, 0.2f, "calm"), (code.mass, code.drag, code.bounce, code.friction, code.eventToDisable.id));
            // The typed bounce and friction are saved, and only the clicked freeze flags are set.
            Assert.True(code.freezXposition && code.freezYrotation && !code.freezZposition);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void ForceAddsTheRigidBodyItNeedsAndPushesTheModelReleasingItsGrabFirst()
        {
            using var world = new World();
            var player = OneWall(world);
            var force = AddComponent<ForceonComponentCodeUI>(ComponentType.Force);
            // The warning shows because the wall has no rigid body yet.
            Assert.True(force.warningObject.activeSelf);
            Assert.True(UIInput.Click(force.warningObject.transform.Find("Add Rigidbody").gameObject));
            Engine.RunFor(0.1f);
            force = Panels<ForceonComponentCodeUI>(ComponentType.Force).Single(); // the panels were made again
            var body = Panels<RigidbodyComponentCodeUI>(ComponentType.RigidBody).Single();
            Open(force);
            Open(body);
            Assert.False(force.warningObject.activeSelf);
            // Turning gravity off keeps the pushed velocity at exactly (0, 3, 0), and the reload
            // confirms it was saved off.
            UIInput.Click(body.useGravity.gameObject);
            Type(force.dY, "3");
            Type(force.pulseForceEvent, "push");
            // A grab on the same wall lets the test check that pushing first releases the grab.
            var grab = AddComponent<GrabComponentCodeUI>(ComponentType.Grab);
            Type(grab.grab, "hold");
            Leave();
            WalkOn(player);
            Engine.RunFor(0.5f); // the force finds the grab half a second after it starts
            Raise("hold");
            var wall = LandD36.BuildedObjects.Single();
            // "hold" parents the wall to the player.
            Assert.Same(player.transform, wall.transform.parent);
            Raise("push");
            // "push" puts the wall back under the land's object parent before applying the force.
            Assert.Same(LandD36.landObjectsParent.transform, wall.transform.parent);
            Assert.Equal(new Vector3(0, 3, 0), wall.GetComponent<Rigidbody>().velocity);

            var code = Reloaded<ForceonComponentCode>(player);
            Assert.Equal((new Vector3(0, 3, 0), "push"), (code.d, code.pulseForceEvent.id));
            Assert.False(Land.BuildedObjects.Single().GetComponent<RigidbodyComponentCode>().useGravity);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void GrabHoldsTheModelBeforeThePlayerUntilItsReleaseEvent()
        {
            using var world = new World();
            var player = OneWall(world);
            var panel = AddComponent<GrabComponentCodeUI>(ComponentType.Grab);
            Type(panel.grab, "take");
            Type(panel.release, "drop");
            Leave();
            WalkOn(player);
            Raise("take");
            var wall = LandD36.BuildedObjects.Single().transform;
            // Taking parents the wall to the player with 1 m up and 1 m forward, so it sits just
            // ahead of them.
            Assert.Equal((player.transform, new Vector3(125, 1, 16)), (wall.parent, wall.position));
            player.transform.position = new Vector3(120, 0, 20);
            // Dropping at player (120, 0, 20) leaves the wall at (120, 1, 21). Moving the player
            // on to (130, 0, 10) then shows the wall no longer follows.
            Raise("drop");
            player.transform.position = new Vector3(130, 0, 10);
            Engine.RunFor(0.1f);
            Assert.Equal((LandD36.landObjectsParent.transform, new Vector3(120, 1, 21)), (wall.parent, wall.position));

            var code = Reloaded<GrabComponentCode>(player);
            Assert.Equal(("take", "drop"), (code.grab.id, code.release.id));
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void LookAtTurnsTheModelTowardThePlayerAtItsCappedSpeedUntilItsOffEvent()
        {
            using var world = new World();
            var player = OneWall(world);
            var panel = AddComponent<LookAtComponentCodeUI>(ComponentType.LookAt);
            // A speed of 50 turns the wall at most 150 degrees a second, so 0.3 s gives 45
            // degrees.
            Type(panel.speedField, "50");
            Type(panel.eventToDisableeFiled, "freeze");
            Leave();
            WalkOn(player);
            player.transform.position = new Vector3(139, 0, 29.5f); // east of the wall
            Engine.RunFor(0.3f);
            var wall = LandD36.BuildedObjects.Single().transform;
            Assert.Equal(45, wall.eulerAngles.y, 5.0); // 150 degrees a second at most
            Engine.RunFor(0.5f);
            // By 0.8 s the wall faces due east, 90 degrees, and stays upright.
            Assert.Equal(new Vector3(0, 90, 0), Vector3Int.RoundToInt(wall.eulerAngles)); // upright: x frozen
            // After "freeze" the wall keeps its 90 degrees even though the player moves south of
            // it.
            Raise("freeze");
            player.transform.position = new Vector3(125, 0, 15);
            Engine.RunFor(0.5f);
            Assert.Equal(90, wall.eulerAngles.y, 1.0);

            var code = Reloaded<LookAtComponentCode>(player);
            Assert.Equal((50f, "freeze", true), (code.speed, code.eventToDisable.id, code.freezX));
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void RotateAroundSpinsAModelWithinItsClampAndOrbitsAnotherAroundIt()
        {
            using var world = new World();
            var player = Play(world);
            Enter(player);
            Wall(15);
            var spin = AddComponent<RotateAroundComponentCodeUI>(ComponentType.RotateAround);
            // The first wall spins on Y and is clamped at 60 degrees, which it reaches within the
            // second.
            Type(spin.yAxisField, "1");
            Type(spin.yAxislimitMax, "60");
            Wall(10);
            var orbit = AddComponent<RotateAroundComponentCodeUI>(ComponentType.RotateAround);
            // Target type 1 orbits another model, so the object search shows and the angle-limit
            // fields hide.
            Assert.True(UIInput.Choose(orbit.targetType, 1) && orbit.otherObjectSearchUI.activeSelf && !orbit.yAxislimitObject.activeSelf);
            // The search "wall" resolves to the first wall, saved as its modelId.
            Type(orbit.objectSearchField, "wall");
            Type(orbit.yAxisField, "3"); // orbit radius 3
            // 90 degrees a second: after 1 s the moon wall has gone a quarter turn at radius 3.
            Type(orbit.timeToCrossfade, "90");
            Leave();
            WalkOn(player);
            Engine.RunFor(1);
            var (center, moon) = (LandD36.BuildedObjects[0].transform, LandD36.BuildedObjects[1].transform);
            Assert.Equal(60, center.eulerAngles.y, 1.0);
            Assert.Equal(3, Vector3.Distance(center.position, moon.position), 0.01);
            Assert.Equal(90, Vector3.SignedAngle(Vector3.left, moon.position - center.position, Vector3.up), 5.0); // a quarter turn, west to north

            var code = Reloaded<RotateAroundComponentCode>(player, 1);
            Assert.Equal((1, Land.BuildedObjects[0].modelId, new Vector3(0, 3, 0), 90f), (code.targetType, code.targetId, code.axis, code.rotateSpeed));
            Assert.Equal(60, Land.BuildedObjects[0].GetComponent<RotateAroundComponentCode>().yAxislimitMax);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void SetPositionPutsTheModelOnItsTargetPlusTheOffsetInItsPlacedRotation()
        {
            using var world = new World();
            var player = Play(world);
            Enter(player);
            Wall(15);
            Wall(5);
            // The component goes on the wall at x 5, and the wall at x 15 is its target.
            var panel = AddComponent<SetPositionComponentCodeUI>(ComponentType.SetPosition);
            Type(panel.eventToSet, "stack");
            Type(panel.objectSearchField, "wall");
            // Y of 1 becomes the offset Vector3.up.
            Type(panel.ySetField, "1");
            Leave();
            WalkOn(player);
            var mover = LandD36.BuildedObjects[1].transform;
            // The mover is turned to 30 degrees before the event to show that setting restores its
            // placed rotation.
            mover.eulerAngles = new Vector3(0, 30, 0);
            Raise("stack");
            // Worked example: the target at (125, 0.5, 29.5) plus offset (0, 1, 0) gives (125,
            // 1.5, 29.5), with zero rotation.
            Assert.Equal((new Vector3(125, 1.5f, 29.5f), Vector3.zero), (mover.position, mover.eulerAngles));

            var code = Reloaded<SetPositionComponentCode>(player, 1);
            Assert.Equal(("stack", Land.BuildedObjects[0].modelId, Vector3.up), (code.eventToSet.id, code.targetId, code.offset));
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void ParentAttachesAModelToAnotherAndOneToThePlayersHandBySetToggleAndRemoveEvents()
        {
            using var world = new World();
            var player = Play(world);
            Enter(player);
            Wall(15);
            Wall(5);
            var onWall = AddComponent<ParentComponentCodeUI>(ComponentType.Parent);
            Type(onWall.eventNameField, "wall"); // the first wall's name
            // With auto-parent on, the parenting happens in the builder right away and is saved
            // with the land.
            UIInput.Click(onWall.autoParentToggle.gameObject);
            Assert.Same(Land.BuildedObjects[0].transform, Land.BuildedObjects[1].transform.parent);
            Wall(25);
            var held = AddComponent<ParentComponentCodeUI>(ComponentType.Parent);
            Assert.True(UIInput.Choose(held.parentTypeDp, 1) && UIInput.Choose(held.playerParentTypeDp, 2)); // the right hand
            // Y of 0.2 becomes the block's local position under the hand.
            Type(held.posYfiled, "0.2");
            Type(held.eventSetParent, "take");
            Type(held.eventRemoveParent, "drop");
            Type(held.eventToggleParent, "flip");
            Leave();
            WalkOn(player);
            var (wall, other, block) = (LandD36.BuildedObjects[0].transform, LandD36.BuildedObjects[1].transform, LandD36.BuildedObjects[2].transform);
            // On the land, the auto-parented wall keeps its parent, while the held block waits
            // under the land's object parent for "take".
            Assert.Equal((wall, LandD36.landObjectsParent.transform), (other.parent, block.parent));
            Raise("take");
            Assert.Equal((player.playerRightHand, new Vector3(0, 0.2f, 0)), (block.parent, block.localPosition));
            // "flip" toggles between the hand and the land's object parent; "drop" always returns
            // the block to the land's object parent.
            Raise("flip");
            Assert.Same(LandD36.landObjectsParent.transform, block.parent);
            Raise("flip");
            Assert.Same(player.playerRightHand, block.parent);
            Raise("drop");
            Assert.Same(LandD36.landObjectsParent.transform, block.parent);

            var code = Reloaded<ParentComponentCode>(player, 2);
            Assert.Equal((1, 2, new Vector3(0, 0.2f, 0), "flip"), (code.parentType, code.playerParentType, code.playerParentOffset, code.eventToggleParent.id));
            Assert.Equal((Land.BuildedObjects[0].modelId, true), (Land.BuildedObjects[1].GetComponent<ParentComponentCode>().parentId, Land.BuildedObjects[1].GetComponent<ParentComponentCode>().autoParent));
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void TransformPlaysItsKeyInPreviewAlongItsPathAndOnItsEventRaisingItsStartAndFinishEvents()
        {
            using var world = new World();
            var player = OneWall(world);
            var wall = Land.BuildedObjects.Single().transform;
            var panel = AddComponent<TransformComponentCodeUI>(ComponentType.Transform);
            Type(panel.eventToPlayField, "lift");
            // Adding a key creates one key opener, which Single below relies on.
            Assert.True(UIInput.Click(panel.transform.Find("Config/Add Key").gameObject));
            Assert.True(UIInput.Click(panel._allSampleAnimCompKeyOpeneters.Single().gameObject)); // opens the key
            var key = panel._currentActiveTransformComponent;
            // Key: raise 2 m over 1 s, with start and finish events.
            Type(key.posYField, "2");
            Type(key.timeField, "1");
            Type(key.onStartPlayingEventField, "up");
            Type(key.onFinishPlayingEventField, "top");
            // One step lets the path line update from the typed key.
            Engine.Step();
            // The path runs from the placed position to 2 m above it.
            Assert.Equal(new[] { new Vector3(125, 0.5f, 29.5f), new Vector3(125, 2.5f, 29.5f) }, new[] { panel.line.GetPosition(0), panel.line.GetPosition(1) });
            UIInput.Click(key.previewObject);
            Engine.RunFor(0.5f);
            // Half a second into the 1 s preview the wall is halfway up at 1.5, and the path is
            // hidden while it plays.
            Assert.Equal((1.5f, false), (Mathf.Round(wall.position.y * 10) / 10, panel.line.enabled)); // halfway, the path hidden
            Engine.RunFor(1);
            // After the preview ends, the wall is back at its placed position.
            Assert.Equal(new Vector3(125, 0.5f, 29.5f), wall.position); // back where it was placed
            Leave();
            var heard = Listen();
            WalkOn(player);
            Raise("lift");
            Engine.RunFor(1.2f);
            Assert.Equal(new Vector3(125, 2.5f, 29.5f), LandD36.BuildedObjects.Single().transform.position);
            // The play event, then the key's start and finish events, are heard in that order.
            Assert.Equal(new[] { "lift", "up", "top" }, heard);

            var saved = Reloaded<TransformComponentCode>(player);
            var k = saved.keyTransformConfigs.Single();
            // The key's target is saved as the (0, 2, 0) offset, not as a world position.
            Assert.Equal(("lift", new Vector3(0, 2, 0), 1f, "up", "top"), (saved.eventToPlay.id, k.targetPos, k.time, k.onStartPlayingEventField.id, k.onFinishPlayingEventField.id));
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void FollowTowardATaggedModelKeepsItsTagWhenDuplicatedAndWaitsWhenNoModelHasIt()
        {
            using var world = new World();
            var player = Play(world);
            Enter(player);
            Wall(15);
            // Tagging the first wall "home" makes it the follow target.
            Type(Panels<DefaultComponentUI>(ComponentType.Default).Single().tagField, "home");
            Wall(5);
            var follow = AddComponent<FollowComponentCodeUi>(ComponentType.Follow);
            // Target option 1 follows a tag and shows the tag field.
            Assert.True(UIInput.Choose(follow.targetDp, 1) && follow.targetTagField.transform.parent.gameObject.activeSelf);
            Type(follow.targetTagField, "home");
            Type(follow.speedField, "5");
            // Duplicate copies the follow with its "home" tag; the paste below puts that copy on
            // the third wall.
            Option(follow, "Duplicate");
            // A second follow on the same wall targets "nowhere", a tag no model has, so it waits
            // while the first still moves the wall.
            var lost = AddComponent<FollowComponentCodeUi>(ComponentType.Follow);
            UIInput.Choose(lost.targetDp, 1);
            Type(lost.targetTagField, "nowhere");
            Wall(25);
            Click("HUD/Properties/Properties Panel/Components Panel/Paste Component");
            Leave();
            WalkOn(player);
            Engine.RunFor(4);
            var x = LandD36.BuildedObjects.Select(m => m.transform.position.x).ToArray();
            // Each mover stopped 1.5 m from the tagged wall: the wall from x 5 on its west side,
            // the one from x 25 on its east.
            Assert.Equal(-1.5, x[1] - x[0], 0.15); // both stopped by the tagged wall
            Assert.Equal(1.5, x[2] - x[0], 0.15);
            Assert.Equal(0, Engine.ExceptionCount);
        }
    }
}
