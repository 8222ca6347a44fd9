using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static Tests.BuilderKit;
using UnityEngine.EventSystems;

namespace Tests
{
    /// <summary>Issue 13's motion and physics components on land d36, each built through its panel, played on the land
    /// and reloaded.</summary>
    public class ComponentsMotionTests
    {
        /// <summary>A component hearing the land's events (the game's SetPosition with its event handling replaced).</summary>
        class Ear : SetPositionComponentCode, IComponentCode
        {
            public readonly List<string> heard = new List<string>();
            public new void HandleEvent(EventComponent e) => heard.Add(e.id);
        }

        /// <summary>Puts an ear on the land's first model.</summary>
        static List<string> Listen()
        {
            var model = LandD36.BuildedObjects[0];
            var ear = model.gameObject.AddComponent<Ear>();
            ear.ComponentType = ComponentType.SetPosition;
            model.attachedComponents.Add(ear);
            return ear.heard;
        }

        [Fact]
        public void FollowMovesTheModelToThePlayerRaisingItsStartAndReachedEvents()
        {
            using var world = new World();
            var player = Play(world);
            Enter(player);
            Pick("Basic", 0, 0, 0);
            Select(Land.BuildedObjects.Single());
            var follow = AddComponent<FollowComponentCodeUi>(ComponentType.Follow);
            Type(follow.speedField, "4");
            Type(follow.onStartFollowEvent, "go");
            Type(follow.OnEndFollowEvent, "there");
            Leave();
            var heard = Listen();
            WalkOn(player);
            Engine.RunFor(0.5f);
            var wall = LandD36.BuildedObjects.Single().transform;
            Assert.Equal("go", string.Join(",", heard));
            Assert.Equal(0, Vector3.Distance(wall.position, new Vector3(125, 0.5f, 27.5f)), 0.2); // 4 m/s, height kept
            var sw = System.Diagnostics.Stopwatch.StartNew();
            Engine.RunFor(4);
            System.Console.WriteLine("RUN4 " + sw.ElapsedMilliseconds + " behaviours " + Object.FindObjectsOfType<MonoBehaviour>(true).Length + " gos " + Object.FindObjectsOfType<Transform>(true).Length);
            Assert.Equal(1.5f, Vector3.Distance(wall.position, player.hipTransform.position), 1);
            Assert.Equal(new[] { "go", "there" }, heard);

            Enter(player);
            var code = Land.BuildedObjects.Single().GetComponent<FollowComponentCode>();
            Assert.Equal((4f, "go", "there"), (code.speed, code.startFollowEvent.id, code.reachedFollowEvent.id));
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void TeleportTakesThePlayerToThePointRecordedWithTheDummyTurnedAndRaisesItsEndEvent()
        {
            using var world = new World();
            var player = Play(world);
            Enter(player);
            Pick("Basic", 0, 0, 0);
            Select(Land.BuildedObjects.Single());
            var teleport = AddComponent<TeleportComponentCodeUI>(ComponentType.Teleport);
            Type(teleport.startTeleport, "jump");
            Type(teleport.onTeleportEnd, "landed");
            Type(teleport.rotation, "90");
            Assert.True(UIInput.Click(teleport.dummyImageSetting.gameObject)); // records where the builder camera looks
            Engine.RunFor(0.1f);
            Assert.Equal((new Vector3(125, 0.5f, 29.5f), new Vector3(0, 90, 0), Color.red), (teleport.dummy.transform.position, teleport.dummy.transform.eulerAngles, teleport.dummyImageSetting.color));
            UIInput.Click(teleport.dummyImageSetting.gameObject);
            Leave();
            var heard = Listen();
            WalkOn(player);
            Raise("jump");
            Engine.RunFor(0.2f);
            Assert.Equal((125f, 29.5f, 90f), (player.transform.position.x, player.transform.position.z, player.transform.eulerAngles.y));
            Assert.Equal(new[] { "jump", "landed" }, heard);
            Enter(player);
            var code = Land.BuildedObjects.Single().GetComponent<TeleportComponentCode>();
            Assert.Equal((new Vector3(125, 0.5f, 29.5f), new Vector3(0, 90, 0), "jump", "landed"), (code.pos, code.rot, code.startTeleport.id, code.onTeleportEnd.id));
            Assert.Equal(0, Engine.ExceptionCount);
        }
    }
}
