/*
 * Drives the builder's logic components through their panels the way a player would. Each test
 * places a wall on land d36, adds a component, types its events, leaves the builder, walks onto
 * the land and raises events, then checks the effect on the wall, the land or the HUD. It then
 * re-enters the builder to check that the panel reloads what it saved. Visibility and Collision
 * components added by Watch act as probes, since every raise of their toggle event flips Shown or
 * Solid. Build must run before any AddComponent, and Leave then WalkOn must run before any Raise.
 */
using System.Linq;
using StarterAssets;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static Tests.BuilderKit;

namespace Tests
{
    /// <summary>Logic components, part I, built through their panels on a wall of land d36, played on the
    /// land and reloaded.</summary>
    public class ComponentsLogicATests
    {
        /// <summary>Signs in, enters the builder, places a wall (1: the Stone Wall, with a collider) and selects it.</summary>
        static PlayerMovments Build(World world, int model = 0)
        {
            var player = Play(world);
            Enter(player);
            // Pick places the chosen model from the Basic category. The next line's Single then
            // requires the land under construction to hold just this one model.
            Pick("Basic", 0, 0, model);
            Select(Land.BuildedObjects.Single());
            return player;
        }

        /// <summary>Adds the watchers of the events: a Visibility the first toggles (Shown) and a Collision the second toggles (Solid).</summary>
        static void Watch(string shown, string solid = null)
        {
            // Each watcher toggles its part of the wall, so every raise of the watched event flips
            // Shown or Solid. Both start true, so an odd number of raises reads false and an even
            // number reads true again.
            Type(AddComponent<VisibilityComponentCodeUI>(ComponentType.Visibility).eventToToggleFiled, shown);
            // The Collision watcher is added only when a second event is given, since Solid needs
            // the MeshCollider that model 1 carries.
            if (solid != null) Type(AddComponent<CollisionComponentCodeUI>(ComponentType.Collision).eventToToggleFiled, solid);
        }

        /// <summary>
        /// Wall, Shown and Solid read the played land LandD36, while Build and Reopen work on Land
        /// inside the builder. GetComponent finds no MeshCollider on a model without one, so Solid
        /// is read only in tests built with model 1.
        /// </summary>
        static BuilderCreatedModel Wall => LandD36.BuildedObjects.Single();
        static bool Shown => Wall.GetComponent<MeshRenderer>().enabled;
        static bool Solid => Wall.GetComponent<MeshCollider>().enabled;

        /// <summary>Enters the builder again, the land reloading from the stand-in (a second after its last load), and
        /// opens the wall's last panel of the type.</summary>
        static T Reopen<T>(PlayerMovments player, ComponentType type) where T : Component, IComponentCodeUI
        {
            // Running a second first lets the land take a new load when Enter follows. The panel
            // opened below then shows the values read back from the save rather than those left
            // over from editing.
            Engine.RunFor(1);
            Enter(player);
            Select(Land.BuildedObjects.Single());
            Properties();
            // Last picks the panel added most recently, which in the ability limiter test is the
            // pasted copy.
            var panel = Panels<T>(type).Last();
            Open(panel);
            return panel;
        }

        /// <summary>The event list's rows of the panel.</summary>
        static Transform[] RowsOf(Component panel) => panel.transform.Find("Config").Cast<Transform>().Where(t => t.name == "Event Row(Clone)").ToArray();

        /// <summary>
        /// Child 1 of a row is its event input field; chain event rows also hold a delay field
        /// under child 3.
        /// </summary>
        static string[] Texts(Component panel) => RowsOf(panel).Select(r => r.GetChild(1).GetComponent<TMP_InputField>().text).ToArray();

        /// <summary>Adds a row to the panel's event list for each event and types it (an empty one stays empty).</summary>
        static void Rows(Component panel, params string[] events)
        {
            var config = panel.transform.Find("Config");
            foreach (var e in events)
            {
                // The click must hit the Add Event button, and the row it creates becomes the last
                // of RowsOf, which is why the typing goes to Last.
                Assert.True(UIInput.Click(config.Find("Add Event").gameObject));
                Type(RowsOf(panel).Last().GetChild(1).GetComponent<TMP_InputField>(), e);
            }
        }

        [Fact]
        public void AbilityLimiterWritesTheLandsLimitsOnItsEventsAndItsCopyKeepsThem()
        {
            using var world = new World();
            var player = Build(world);
            // Jump and rotate share the event slow and running takes run, each with option 1 of
            // its dropdown; moving is left empty.
            var ui = AddComponent<AbilityLimiterComponentCodeUI>(ComponentType.AbilityLimiter);
            Type(ui.jumpLimitEvent, "slow");
            UIInput.Choose(ui.jumpLimitDp, 1);
            Type(ui.rotatingLimitEvent, "slow");
            UIInput.Choose(ui.rotatingLimitDp, 1);
            Type(ui.runningLimitEvent, "run");
            UIInput.Choose(ui.runningLimitDp, 1);
            // Duplicate copies the component and the paste adds the copy to the still selected
            // wall, so the wall carries two limiters with the same settings.
            Option(ui, "Duplicate");
            Click("HUD/Properties/Properties Panel/Components Panel/Paste Component");
            Leave();
            WalkOn(player);
            Raise("slow");
            var l = LandD36;
            // After slow, the land's jump and rotate limits read 1 from the chosen option. Run and
            // move stay 0, since run was not raised and move has no event. The tuple's order is
            // jump, run, move, rotate.
            Assert.Equal((1, 0, 0, 1), (l.jumpAbilityLimit, l.runAbilityLimit, l.moveAbilityLimit, l.rotateAbilityLimit));
            ui = Reopen<AbilityLimiterComponentCodeUI>(player, ComponentType.AbilityLimiter); // the copy
            // The copy keeps every field; the unset moving event reads as empty text with option
            // 0.
            Assert.Equal(("slow", 1, "run", 1, "", 0, "slow", 1), (ui.jumpLimitEvent.text, ui.jumpLimitDp.value, ui.runningLimitEvent.text, ui.runningLimitDp.value,
                ui.movingLimitEvent.text, ui.movingLimitDp.value, ui.rotatingLimitEvent.text, ui.rotatingLimitDp.value));
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void ActivationShowsHidesAndTogglesItsObjectAndDeletingItShowsTheObjectAgain()
        {
            using var world = new World();
            var player = Build(world);
            var ui = AddComponent<ActivisionComponentCodeUI>(ComponentType.Activation);
            Type(ui.eventToEnableFiled, "show");
            Type(ui.eventToDisableFiled, "hide");
            Type(ui.eventToToggleFiled, "flip");
            Leave();
            WalkOn(player);
            // Each step raises one event and then reads the wall's active state. Hide gives false,
            // show gives true, and the two flips give false then true, inverting the current state
            // each time.
            var seen = new[] { "hide", "show", "flip", "flip" }.Select(e => { Raise(e); return Wall.gameObject.activeSelf; }).ToArray();
            Assert.Equal(new[] { false, true, false, true }, seen);
            ui = Reopen<ActivisionComponentCodeUI>(player, ComponentType.Activation);
            Assert.Equal(("show", "hide", "flip"), (ui.eventToEnableFiled.text, ui.eventToDisableFiled.text, ui.eventToToggleFiled.text));
            // Back in the builder, clicking the enable toggle deactivates the wall at once, before
            // any event.
            Assert.True(UIInput.Click(ui.enableToggle));
            var wall = Land.BuildedObjects.Single();
            Assert.False(wall.gameObject.activeSelf);
            // Deleting the component reactivates the wall and removes the component's code from
            // it.
            Option(ui, "Delete");
            Assert.True(wall.gameObject.activeSelf);
            Assert.Null(wall.GetComponent<ActivisionComponentCode>());
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void CameraEffectKeepsItsNameThroughTheSave()
        {
            using var world = new World();
            var player = Build(world);
            var ui = AddComponent<CameraEffectComponentCodeUI>(ComponentType.CameraEffect);
            // The name field is edited only after the Edit Name option. The saved build on the
            // server for d36 must then hold the name right after the component's type tag.
            Option(ui, "Edit Name");
            Type(ui.nameFiled, "Shake");
            Leave();
            Assert.Equal("Shake", Reopen<CameraEffectComponentCodeUI>(player, ComponentType.CameraEffect).nameFiled.text);
            Assert.Contains("CameraEffect[Shake[", world.Server.Builds("d36").Saved);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void ChainEventRaisesItsListForwardAndBackAfterTheDelaysUntilStopped()
        {
            using var world = new World();
            var player = Build(world);
            Watch("a");
            var ui = AddComponent<ChainEventComponentCodeUI>(ComponentType.ChainEvent);
            Type(ui.singleEventField, "go");
            Type(ui.stopEventField, "halt");
            // Option 2 of runType is the one under test; the timeline asserted below, a then b
            // then b then a, is the forward-and-back run it gives.
            Assert.True(UIInput.Choose(ui.runType, 2));
            Rows(ui, "a", "b");
            // Only the second row's delay is typed, so the first keeps the default 1 s, read back
            // as a1 below, and b follows 0.5 s after a.
            Type(RowsOf(ui)[1].GetChild(3).GetChild(1).GetComponent<TMP_InputField>(), "0.5");
            Leave();
            WalkOn(player);
            Raise("go"); // a after 1 s, b after 1.5 s, b again after 2 s, a again after 3 s
            Engine.RunFor(1);
            // Only a is watched. At 1 s its raise has hidden the wall, the b raises at 1.5 and 2 s
            // leave it hidden at 2.5 s, and the second a at 3 s shows it again.
            Assert.False(Shown);
            Engine.RunFor(1.5f);
            Assert.False(Shown);
            Engine.RunFor(0.5f);
            Assert.True(Shown);
            // A second run raises a after 1 s, hiding the wall. Halt then stops the chain, so no
            // closing a arrives in the next 3 s and the wall stays hidden.
            Raise("go");
            Engine.RunFor(1);
            Raise("halt");
            Engine.RunFor(3);
            Assert.False(Shown);
            ui = Reopen<ChainEventComponentCodeUI>(player, ComponentType.ChainEvent);
            Assert.Equal(("go", "halt", 2), (ui.singleEventField.text, ui.stopEventField.text, ui.runType.value));
            Assert.Equal(new[] { "a1", "b0.5" }, RowsOf(ui).Select(r => r.GetChild(1).GetComponent<TMP_InputField>().text + r.GetChild(3).GetChild(1).GetComponent<TMP_InputField>().text));
            Type(RowsOf(ui)[0].GetChild(3).GetChild(1).GetComponent<TMP_InputField>(), ""); // an emptied delay keeps its row at 1 s, and the rows after it
            Leave();
            ui = Reopen<ChainEventComponentCodeUI>(player, ComponentType.ChainEvent);
            // The reload still reads a1 and b0.5, so the emptied delay was not saved as empty.
            Assert.Equal(new[] { "a1", "b0.5" }, RowsOf(ui).Select(r => r.GetChild(1).GetComponent<TMP_InputField>().text + r.GetChild(3).GetChild(1).GetComponent<TMP_InputField>().text));
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void ClickInputSendsItsEventOnAClickWithinItsDistance()
        {
            using var world = new World();
            var player = Build(world, 1);
            Watch("ring");
            var ui = AddComponent<ClickInputComponentCodeUI>(ComponentType.ClickInput);
            Type(ui.onClickSendEventFiled, "ring");
            Type(ui.descriptionNameFiled, "Ring the bell");
            Assert.True(UIInput.Choose(ui.distanceNeedDp, 2)); // 4 m
            Leave();
            WalkOn(player);
            var at = Wall.transform.position;
            // The player stands 6 m and then 3 m in front of the wall, facing it. A click within
            // the 4 m range raises ring and hides the wall, which is what comparing z > 4 with
            // Shown checks.
            foreach (var z in new[] { 6f, 3f })
            {
                player.transform.SetPositionAndRotation(new Vector3(at.x, 0, at.z - z), Quaternion.identity);
                // The runs around the tap let the move settle and the click be handled before
                // Shown is read.
                Engine.RunFor(0.3f);
                Input.TapKey(KeyCode.Mouse0);
                Engine.RunFor(0.3f);
                Assert.Equal(z > 4, Shown);
            }
            // The description typed in the panel is what the game manager's placeholder title
            // holds after the player faced the wall.
            Assert.Equal("Ring the bell", gamemanager.Instance.placeholderTitle.text);
            ui = Reopen<ClickInputComponentCodeUI>(player, ComponentType.ClickInput);
            Assert.Equal(("ring", "Ring the bell", 2), (ui.onClickSendEventFiled.text, ui.descriptionNameFiled.text, ui.distanceNeedDp.value));
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void CollisionStartsAsSavedAndSwitchesTheCollidersOnItsEvents()
        {
            using var world = new World();
            var player = Build(world, 1);
            var ui = AddComponent<CollisionComponentCodeUI>(ComponentType.Collision);
            // The toggle turns the collider off right away in the builder.
            Assert.True(UIInput.Click(ui.enableToggle));
            Assert.False(Land.BuildedObjects.Single().GetComponent<MeshCollider>().enabled);
            Type(ui.eventToEnableFiled, "solid");
            Type(ui.eventToToggleFiled, "flip");
            Leave();
            WalkOn(player);
            // Play starts from the saved state, so Solid is false before any event.
            Assert.False(Solid);
            // Solid switches the collider on, and flip then inverts it.
            Raise("solid");
            Assert.True(Solid);
            Raise("flip");
            Assert.False(Solid);
            ui = Reopen<CollisionComponentCodeUI>(player, ComponentType.Collision);
            // The unset disable event reloads as empty text.
            Assert.Equal((false, "solid", "", "flip"), (ui.enableToggle.isOn, ui.eventToEnableFiled.text, ui.eventToDisableFiled.text, ui.eventToToggleFiled.text));
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void ConditionalEventRaisesItsEventOnceAllListedEventsWereSeen()
        {
            using var world = new World();
            var player = Build(world);
            Watch("both");
            // This first conditional has a result event but no rows, so it never raises both; if
            // it did, the sequence below would show an extra flip.
            Type(AddComponent<ConditionalEventComponentCodeUI>(ComponentType.ConditionalEvent).singleEventField, "both"); // no events listed: never raised
            var ui = AddComponent<ConditionalEventComponentCodeUI>(ComponentType.ConditionalEvent);
            Type(ui.singleEventField, "both");
            Rows(ui, "a", "", "b"); // the empty row asks for nothing
            // With reset on, the seen events are cleared once both is raised. Two a raises leave
            // Shown true, and b completes a and b, raising both and hiding the wall. The next b
            // alone is not enough, and a then completes the set again and shows the wall.
            Assert.True(UIInput.Click(ui.resetToggle));
            Leave();
            WalkOn(player);
            var seen = new[] { "a", "a", "b", "b", "a" }.Select(e => { Raise(e); return Shown; }).ToArray();
            Assert.Equal(new[] { true, true, false, false, true }, seen);
            ui = Reopen<ConditionalEventComponentCodeUI>(player, ComponentType.ConditionalEvent);
            Assert.Equal(("both", true), (ui.singleEventField.text, ui.resetToggle.isOn));
            // The empty row is not kept on reload; only a and b come back.
            Assert.Equal(new[] { "a", "b" }, Texts(ui));
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void DestroyRemovesItsObjectFromTheLand()
        {
            using var world = new World();
            var player = Build(world);
            Type(AddComponent<DestroyComponentCodeUI>(ComponentType.Destroy).singleEventField, "boom");
            Leave();
            WalkOn(player);
            // The model is held before the raise so it can be checked after its removal.
            var wall = Wall;
            Raise("boom");
            // The land's list drops the model at once, while the object itself is destroyed within
            // half a second. Unity's overloaded == makes a destroyed object compare equal to null.
            Assert.Empty(LandD36.BuildedObjects);
            Engine.RunFor(0.5f);
            Assert.True(wall == null);
            Assert.Equal("boom", Reopen<DestroyComponentCodeUI>(player, ComponentType.Destroy).singleEventField.text);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void DisplayTextShowsOrHidesItsTextOnTheHudOnItsEvents()
        {
            using var world = new World();
            var player = Build(world);
            var ui = AddComponent<DisplayTextComponentCodeUI>(ComponentType.DisplayText);
            Type(ui.mainText, "Welcome home");
            Type(ui.eventToEnableFiled, "hello");
            Type(ui.eventToDisableFiled, "quiet");
            Type(ui.eventToToggleFiled, "flip");
            Leave();
            WalkOn(player);
            var text = ReferenceManager.Instance.descriptionHudText;
            // The text shows on the HUD through its parent object: hello shows it, quiet hides it
            // and flip shows it again.
            var seen = new[] { "hello", "quiet", "flip" }.Select(e => { Raise(e); return text.transform.parent.gameObject.activeSelf; }).ToArray();
            Assert.Equal(new[] { true, false, true }, seen);
            // The HUD text is the main text typed in the panel.
            Assert.Equal("Welcome home", text.text);
            ui = Reopen<DisplayTextComponentCodeUI>(player, ComponentType.DisplayText);
            // The enable toggle reads true on reload, although the test never clicked it.
            Assert.Equal(("Welcome home", "hello", "quiet", "flip", true), (ui.mainText.text, ui.eventToEnableFiled.text, ui.eventToDisableFiled.text, ui.eventToToggleFiled.text, ui.enableToggle.isOn));
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void EventMergerRaisesItsEventOnAnyListedEventWhileOn()
        {
            using var world = new World();
            var player = Build(world);
            Watch("m");
            var ui = AddComponent<EventMergerComponentCodeUI>(ComponentType.EventMerger);
            Type(ui.singleEventField, "m");
            Rows(ui, "a", "b");
            Type(ui.disableEvent, "off");
            Leave();
            WalkOn(player);
            // Only a and b are listed. A raises m and hides the wall, b raises it again and shows
            // it, and c is ignored. Off turns the merger off, so the final a raises nothing and
            // Shown stays true.
            var seen = new[] { "a", "b", "c", "off", "a" }.Select(e => { Raise(e); return Shown; }).ToArray();
            Assert.Equal(new[] { false, true, true, true, true }, seen);
            ui = Reopen<EventMergerComponentCodeUI>(player, ComponentType.EventMerger);
            Assert.Equal(("m", "off", true), (ui.singleEventField.text, ui.disableEvent.text, ui.enableToggle.isOn));
            Assert.Equal(new[] { "a", "b" }, Texts(ui));
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void EventRandomizerRaisesDistinctEventsOfItsListUpToItsAmount()
        {
            using var world = new World();
            var player = Build(world, 1);
            Watch("a", "b");
            var ui = AddComponent<EventRandomizerComponentCodeUI>(ComponentType.EventRandomizer);
            Type(ui.singleEventField, "dice");
            Rows(ui, "a");
            Type(ui.amountToRandomizeFiled, "5"); // as many as listed: one, then two
            Rows(ui, "b");
            Leave();
            WalkOn(player);
            // One dice raise fires each listed event once with no repeat, so both the renderer and
            // the collider are flipped off.
            Raise("dice");
            Assert.False(Shown || Solid);
            ui = Reopen<EventRandomizerComponentCodeUI>(player, ComponentType.EventRandomizer);
            Assert.Equal(("dice", "2"), (ui.singleEventField.text, ui.amountToRandomizeFiled.text));
            Assert.Equal(new[] { "a", "b" }, Texts(ui));
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void EventSplitterRaisesEveryListedEventOnItsEventWhileOn()
        {
            using var world = new World();
            var player = Build(world, 1);
            Watch("a", "b");
            var ui = AddComponent<EventSplitterComponentCodeUI>(ComponentType.EventSplitter);
            Type(ui.singleEventField, "split");
            Rows(ui, "a", "b");
            Type(ui.disableEvent, "off");
            Leave();
            WalkOn(player);
            // Split raises a and b, turning both off.
            Raise("split");
            Assert.False(Shown || Solid);
            Raise("off");
            Raise("split");
            // After off, a second split raises nothing; raising a and b again would have flipped
            // both back on.
            Assert.False(Shown || Solid);
            ui = Reopen<EventSplitterComponentCodeUI>(player, ComponentType.EventSplitter);
            Assert.Equal(("split", "off"), (ui.singleEventField.text, ui.disableEvent.text));
            Assert.Equal(new[] { "a", "b" }, Texts(ui));
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void VisibilityStartsAsSavedAndShowsOrHidesTheRenderersOnItsEvents()
        {
            using var world = new World();
            var player = Build(world);
            var ui = AddComponent<VisibilityComponentCodeUI>(ComponentType.Visibility);
            // The toggle disables the renderer at once in the builder, and play starts from that
            // saved state.
            Assert.True(UIInput.Click(ui.enableToggle));
            Assert.False(Land.BuildedObjects.Single().GetComponent<MeshRenderer>().enabled);
            Type(ui.eventToEnableFiled, "show");
            Type(ui.eventToDisableFiled, "hide");
            Leave();
            WalkOn(player);
            // The wall's tag follows its visibility: Player while hidden, Untagged once shown.
            Assert.Equal((false, "Player"), (Shown, Wall.tag));
            Raise("show");
            Assert.Equal((true, "Untagged"), (Shown, Wall.tag));
            Raise("hide");
            Assert.False(Shown);
            ui = Reopen<VisibilityComponentCodeUI>(player, ComponentType.Visibility);
            Assert.Equal((false, "show", "hide", ""), (ui.enableToggle.isOn, ui.eventToEnableFiled.text, ui.eventToDisableFiled.text, ui.eventToToggleFiled.text));
            Assert.Equal(0, Engine.ExceptionCount);
        }
    }
}
