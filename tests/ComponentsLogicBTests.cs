/*
 * Tests the second group of logic components in the same way. A wall is placed on land d36, a
 * component is configured through its panel, the land is played and the result is checked. The
 * builder is then entered again, and in most tests the saved values are read from the component
 * code on the first model. Instead of probes, most tests call Listen, which records in order the
 * id of every raised event, including the test's own raises. The World's server supplies accounts,
 * NFTs, a land's prize verification, game starts, balance, experience and reward counts.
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
    /// <summary>The builder's logic components II, each built through its panel on land d36, played there and reloaded.</summary>
    public class ComponentsLogicBTests
    {
        /// <summary>Signs in, enters the builder and selects a placed wall; returns the player and the wall.</summary>
        static (PlayerMovments, BuilderCreatedModel) Wall(World world)
        {
            var player = Play(world);
            Enter(player);
            Pick("Basic", 0, 0, 0);
            // Last takes the model Pick has just placed.
            var wall = Land.BuildedObjects.Last();
            Select(wall);
            return (player, wall);
        }

        [Fact]
        public void HudControllerHidesAndShowsTheHud()
        {
            using var world = new World();
            var (player, _) = Wall(world);
            var ui = AddComponent<HudControllerComponentCodeUI>(ComponentType.HUDController);
            Type(ui.enableEventField, "showhud");
            Type(ui.disableEventField, "hidehud");
            Leave();
            WalkOn(player);
            var hud = ReferenceManager.Instance.hudObject;
            // Hidehud turns the HUD object off, and showhud turns it back on.
            Raise("hidehud");
            Assert.False(hud.activeSelf);
            Raise("showhud");
            Assert.True(hud.activeSelf);
            Enter(player);
            // After entering the builder again, the component on the first model keeps both event
            // ids.
            var code = Land.BuildedObjects[0].GetComponent<HudControllerComponentCode>();
            Assert.Equal(("showhud", "hidehud"), (code.eventToEnable.id, code.eventToDisable.id));
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void InputButtonTurnsItsKeyIntoDownAndUpEventsWhileOn()
        {
            using var world = new World();
            var (player, _) = Wall(world);
            var ui = AddComponent<InputButtononComponentCodeUI>(ComponentType.InputButton);
            // Of the two keys pressed in turn, only the key of option 2 gives events, as heard
            // holds a single pressed and released pair.
            Assert.True(UIInput.Choose(ui.keySelection, 2));
            Type(ui.keyDownEvent, "pressed");
            Type(ui.keyUpEvent, "released");
            Type(ui.eventToDisableFiled, "lock");
            Leave();
            var heard = Listen();
            WalkOn(player);
            foreach (var key in new[] { KeyCode.G, KeyCode.H })
            {
                Input.PressKey(key);
                Engine.RunFor(0.1f);
                Input.ReleaseKey(key);
                Engine.RunFor(0.1f);
            }
            Raise("lock");
            // After lock, this further tap of H adds no event to heard.
            Input.TapKey(KeyCode.H);
            Engine.RunFor(0.1f);
            Assert.Equal(new[] { "pressed", "released", "lock" }, heard);
            Enter(player);
            var code = Land.BuildedObjects[0].GetComponent<InputButtonComponentCode>();
            Assert.Equal((2, "pressed", "released", "lock"), (code.keySelection, code.keyDownEvent.id, code.keyUpEvent.id, code.eventToDisable.id));
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void LetterInputAsksAWordAndComparesTheAnswerBlindToCase()
        {
            using var world = new World();
            var (player, _) = Wall(world);
            var ui = AddComponent<LetterInputComponentCodeUI>(ComponentType.LetterInput);
            Type(ui.eventToStartFiled, "ask");
            Type(ui.correctLetterField, "Apple");
            Type(ui.descriptionField, "A red fruit?");
            Type(ui.onCorrectLetterInputField, "right");
            Type(ui.onWrongLetterInputField, "wrong");
            Leave();
            var heard = Listen();
            WalkOn(player);
            foreach (var answer in new[] { "aPPLE", "pear" })
            {
                // Each round raises ask, which opens a single answer HUD showing the description
                // and takes movement away from the player.
                Raise("ask");
                var hud = Object.FindObjectsOfType<LetterInputHud>().Single();
                Assert.Equal("A red fruit?", hud.descriptionText.text);
                Assert.False(InGamePermissionManager.Instance.canMove);
                Type(hud.inputFiled, answer);
                UIInput.Click(hud.transform.Find("Confirm").gameObject);
                // Running 1.1 s after Confirm lets the HUD go before the next round's Single
                // lookup, which would fail with two HUDs present.
                Engine.RunFor(1.1f);
            }
            // ATPPLE is taken as right for Apple, so the comparison ignores case; pear is wrong.
            Assert.Equal(new[] { "ask", "right", "ask", "wrong" }, heard);
            // Movement is given back once the answers are confirmed.
            Assert.True(InGamePermissionManager.Instance.canMove);
            Enter(player);
            var code = Land.BuildedObjects[0].GetComponent<LetterInputComponentCode>();
            Assert.Equal(("ask", "Apple", "A red fruit?", "right", "wrong"), (code.eventToStart.id, code.correctWord, code.description, code.onCorrectEvent.id, code.onWrongEvent.id));
            // a '{' in the answer or the description comes back whole, the events after it too
            Select(Land.BuildedObjects[0]);
            Properties();
            ui = Panels<LetterInputComponentCodeUI>(ComponentType.LetterInput).Single();
            Open(ui);
            Type(ui.correctLetterField, "{Apple");
            Type(ui.descriptionField, "A {red fruit?");
            Leave();
            Enter(player);
            code = Land.BuildedObjects[0].GetComponent<LetterInputComponentCode>();
            Assert.Equal(("{Apple", "A {red fruit?", "right", "ask"), (code.correctWord, code.description, code.onCorrectEvent.id, code.eventToStart.id));
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void NftLimiterSetsTheLandsLimitsOnTheirEvents()
        {
            using var world = new World();
            var (player, _) = Wall(world);
            var ui = AddComponent<NftLimiterComponentCodeUI>(ComponentType.NftLimiter);
            // Both choices must succeed; option 2 for the jump and option 5 for the jetpack are
            // the limits the land then takes.
            Assert.True(UIInput.Choose(ui.jumpLimitDp, 2) && UIInput.Choose(ui.jetpackLimitDp, 5));
            Type(ui.jumpLimitEvent, "lowjump");
            Type(ui.jetpackLimitEvent, "nofly");
            Leave();
            WalkOn(player);
            // Each limit applies only on its own event. After lowjump the jump limit is 2 while
            // the jetpack limit is still 0, and nofly then sets it to 5.
            Raise("lowjump");
            Assert.Equal((2, 0), (LandD36.jumpNftLimit, LandD36.jetPackNftLimit));
            Raise("nofly");
            Assert.Equal(5, LandD36.jetPackNftLimit);
            Enter(player);
            var code = Land.BuildedObjects[0].GetComponent<NftLimiterComponentCode>();
            Assert.Equal((2, "lowjump", 5, "nofly"), (code.jumpNftLimit, code.jumpNftEvent.id, code.jetPackNftLimit, code.jetPackNftEvent.id));
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void NftRequirementChecksTheNftsTheAccountHolds()
        {
            using var world = new World();
            // The account holds two NFTs, given the ids 501 and 502.
            world.Server.CreateAccount(World.Email, World.Password, "Walker", "Walker Smith");
            world.Server.GiveNft(World.Email, "Golden Key", 1, "501");
            world.Server.GiveNft(World.Email, "Old Ticket", 0, "502");
            var (player, _) = Wall(world);
            // The door check lists only the Golden Key and the gate check lists both NFTs; one
            // requirement component is added to the wall for each.
            foreach (var (check, nfts) in new[] { ("door", new[] { "Golden Key" }), ("gate", new[] { "Golden Key", "Old Ticket" }) })
            {
                var ui = AddComponent<NftRequirementComponentCodeUI>(ComponentType.NftRequirement);
                foreach (var nft in nfts)
                {
                    UIInput.Click(ui.configPartObject.transform.Find("Add NFT").gameObject);
                    Type(ui.createdAddObjets.Last().GetComponentInChildren<TMP_InputField>(), nft);
                }
                Type(ui.eventToCheck, check);
                Type(ui.requirementsMetEvent, check + "met");
                Type(ui.requirementsNotMetEvent, check + "unmet");
            }
            Leave();
            var heard = Listen();
            WalkOn(player);
            Raise("door");
            Raise("gate");
            // Door is met and gate is not, and the two lists differ only by the Old Ticket, so
            // adding it is what makes the gate check fail.
            Assert.Equal(new[] { "door", "doormet", "gate", "gateunmet" }, heard);
            Enter(player);
            var codes = Land.BuildedObjects[0].GetComponents<NftRequirementComponentCode>();
            // The NFT names typed in the panel are saved as the ids the server gave them.
            Assert.Equal(new[] { "door:501", "gate:501,502" }, codes.Select(c => c.eventToCheck.id + ":" + string.Join(",", c.nftList)));
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void GameStarterStartsOnceAndTellsTheServerOfThePrizesGame()
        {
            using var world = new World();
            var (player, _) = Wall(world);
            // Adding a prize brings a game starter panel along, which the next line finds without
            // adding one.
            Type(AddComponent<PrizeComponentCodeUI>(ComponentType.Prize).eventToGivePrize, "win");
            var ui = Panels<GameStartComponentCodeUI>(ComponentType.GameStarter).Single();
            Open(ui);
            // The click leaves autoStart off, so the game starts only on go.
            UIInput.Click(ui.autoStartToggle.gameObject);
            Type(ui.eventToStartGameField, "go");
            Type(ui.onGameStartedField, "begun");
            // The component is duplicated, deleted and pasted back, so the saved starter is the
            // pasted copy, carrying the settings typed before.
            Option(ui, "Duplicate");
            Option(ui, "Delete");
            Click("HUD/Properties/Properties Panel/Components Panel/Paste Component");
            Leave();
            var heard = Listen();
            WalkOn(player);
            Raise("go");
            // The second go is heard but raises no second begun, so the game starts only once.
            Raise("go");
            Raise("win"); // the land's prize is not verified
            // The server records one game start, under the id of the land's prize component.
            World.RunUntil(() => world.Server.LandGameStarts(World.Email).Length == 1, 2, "the game's start");
            Assert.Equal(LandD36.BuildedObjects[0].GetComponent<PrizeComponentCode>().id, world.Server.LandGameStarts(World.Email).Single());
            Assert.Equal(new[] { "go", "begun", "go", "win" }, heard);
            Engine.RunFor(0.5f);
            // Half a second later, no reward has been recorded for the unverified prize.
            Assert.Equal(0, world.Server.RewardCount(World.Email));
            Enter(player);
            var code = Land.BuildedObjects[0].GetComponent<GameStartComponentCode>();
            Assert.Equal((false, "go", "begun"), (code.autoStart, code.eventToStart.id, code.onGameStartedEvent.id));
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void PrizeOfAVerifiedLandIsSavedOnceAndCopiedWithItsGame()
        {
            using var world = new World();
            // The server marks the land's prize as verified with 50 and 20, the balance and
            // experience gain the test later expects.
            world.Server.VerifyLandPrize("d36", 50, 20);
            var (player, _) = Wall(world);
            var ui = AddComponent<PrizeComponentCodeUI>(ComponentType.Prize);
            Type(ui.eventToGivePrize, "win");
            Type(ui.gameNameFiled, "Maze");
            // The prize is duplicated and pasted onto a second wall; the copy keeps the event and
            // the game name.
            Option(ui, "Duplicate");
            Pick("Basic", 0, 0, 0);
            Select(Land.BuildedObjects.Last());
            Properties();
            Click("HUD/Properties/Properties Panel/Components Panel/Paste Component");
            var copy = Land.BuildedObjects.Last().GetComponent<PrizeComponentCode>();
            Assert.Equal(("win", "Maze"), (copy.eventToGizePrize.id, copy.gameName));
            Leave();
            // Walking off and on again starts the game, which the server then records.
            WalkOff(player);
            WalkOn(player);
            World.RunUntil(() => world.Server.LandGameStarts(World.Email).Length == 1, 2, "the game's start");
            // Experience is read before win so the gain can be checked as a difference.
            int xp = world.Server.Xp(World.Email);
            Raise("win");
            World.RunUntil(() => world.Server.Balance(World.Email) == 50, 2, "the prize");
            // A second win is raised after the balance reached 50, yet the checks show a single
            // payout: balance 50, experience xp + 20 and one reward.
            Raise("win");
            Engine.RunFor(0.5f);
            Assert.Equal((50, xp + 20, 1), (world.Server.Balance(World.Email), world.Server.Xp(World.Email), world.Server.RewardCount(World.Email)));
            Enter(player);
            Select(Land.BuildedObjects[0]);
            Properties();
            // The panel is looked up again after Open. Its verified mark and amounts match the
            // server's verification.
            Open(Panels<PrizeComponentCodeUI>(ComponentType.Prize).Single());
            ui = Panels<PrizeComponentCodeUI>(ComponentType.Prize).Single();
            Assert.Equal(("win", "Maze", true, "50", "20"), (ui.eventToGivePrize.text, ui.gameNameFiled.text, ui.verified.activeSelf, ui.babaText.text, ui.xpText.text));
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void ResetTeleportsThePlayerAndReloadsTheLandsBuild()
        {
            using var world = new World();
            var (player, _) = Wall(world);
            Type(AddComponent<ResetComponentCodeUI>(ComponentType.Reset).eventToReset, "again");
            Leave();
            WalkOn(player);
            // The played model is held so that the reload can be told by its destruction.
            var played = LandD36.BuildedObjects.Single();
            Engine.RunFor(1); // the land takes a new load a second after the last
            Raise("again");
            // The reset raises a new load of the land. The wait lasts until the land is fully
            // loaded with one model and the old one is destroyed, which makes !played true through
            // Unity's overloaded bool conversion.
            World.RunUntil(() => LandD36.landFullyLoaded && LandD36.BuildedObjects.Count == 1 && !played, 5, "the land's build again");
            // The player is also moved back to within 2.5 of the land's position.
            World.RunUntil(() => Vector3.Distance(player.transform.position, LandD36.transform.position) < 2.5f, 5, "the player at the land");
            Enter(player);
            Assert.Equal("again", Land.BuildedObjects[0].GetComponent<ResetComponentCode>().eventToReset.id);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void SpawnerCopiesItsObjectWithoutItselfAndTellsSo()
        {
            using var world = new World();
            var (player, _) = Wall(world);
            var ui = AddComponent<SpawnerComponentCodeUI>(ComponentType.Spawner);
            Type(ui.eventToSpawnField, "spawn");
            Type(ui.onSpawnEventField, "spawned");
            Leave();
            var heard = Listen();
            WalkOn(player);
            Raise("spawn");
            Raise("spawn");
            // Each spawn is followed by spawned.
            Assert.Equal(new[] { "spawn", "spawned", "spawn", "spawned" }, heard);
            var models = LandD36.BuildedObjects;
            // After two spawns the land holds three models; only the original keeps the spawner
            // code, and all share its position.
            Assert.Equal(new[] { true, false, false }, models.Select(m => (bool)m.GetComponent<SpawnerComponentCode>()));
            Assert.All(models, m => Assert.Equal(models[0].transform.position, m.transform.position));
            Enter(player);
            // The builder shows a single model again, so the spawned copies are not in the saved
            // build.
            var code = Land.BuildedObjects.Single().GetComponent<SpawnerComponentCode>();
            Assert.Equal(("spawn", "spawned"), (code.eventToSpawn.id, code.onSpawnEvent.id));
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void TagChangerRetagsItsObjectAndTheLookAtsFollowTheNewTag()
        {
            using var world = new World();
            // Play starts here with a build for the land whose first model carries a LookAt
            // component; the wall placed next becomes the second model.
            var player = Play(world, "0;0;0;0;;;;(115,1,15);(0,0,0);(1,1,1);-1;eye;LookAt[[la1[1[{True{{{1{True{False{False{10{goal{;0;Eye;True;-1;*");
            Enter(player);
            Pick("Basic", 0, 0, 0);
            Select(Land.BuildedObjects.Last());
            var ui = AddComponent<TagChangerComponentCodeUI>(ComponentType.TagChanger);
            Type(ui.singleEventField, "retag");
            Type(ui.newTagField, "goal");
            Leave();
            WalkOn(player);
            var (eye, wall) = (LandD36.BuildedObjects[0].GetComponent<LookAtComponentCode>(), LandD36.BuildedObjects[1]);
            // The LookAt's private target, read through Host.Compose.Get, is null before the retag
            // and becomes the wall's transform once the wall's tag is goal.
            Assert.Null(Host.Compose.Get<Transform>(eye, "target"));
            Raise("retag");
            // The tag changer writes the new tag to the wall's default component.
            Assert.Equal("goal", wall.GetComponent<DefaultComponentCode>().tag);
            Assert.Same(wall.transform, Host.Compose.Get<Transform>(eye, "target"));
            Enter(player);
            var code = Land.BuildedObjects[1].GetComponent<TagChangerComponentCode>();
            Assert.Equal(("retag", "goal"), (code.singleEvent.id, code.newTag));
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void TimerCountsDownShowingItsTimeTakesSecondsAndLoops()
        {
            using var world = new World();
            var (player, _) = Wall(world);
            var ui = AddComponent<TimerComponentCodeUi>(ComponentType.Timer);
            // The timer starts at 5 s; bonus adds 60 and fine takes away 62, both amounts typed in
            // the panel.
            Type(ui.timeInSecondsFiled, "5");
            Type(ui.eventToPlayEventFiled, "go");
            Type(ui.onTimerStartEventFiled, "started");
            Type(ui.onTimerOverEventFiled, "over");
            Type(ui.eventToAddSecondsFiled, "bonus");
            Type(ui.addSecondsAmountFiled, "60");
            Type(ui.eventToReduceSecondsFiled, "fine");
            Type(ui.reduceSecondsAmountFiled, "62");
            UIInput.Click(ui.isLoop.gameObject);
            Leave();
            var heard = Listen();
            WalkOn(player);
            Raise("go");
            Raise("bonus");
            // Starting the timer shows the builder's timer object.
            Assert.True(ReferenceManager.Instance.builderTimerObject.activeSelf);
            // The text shows one second under the sum: 5 + 60 = 65 reads 00:01:04, and 65 − 62 = 3
            // reads 00:00:02.
            Assert.Equal("00:01:04", ReferenceManager.Instance.builderTimerText.text);
            Raise("fine");
            Assert.Equal("00:00:02", ReferenceManager.Instance.builderTimerText.text);
            // With looping on, the timer ends, raises over and starts again, which is the second
            // started awaited here.
            World.RunUntil(() => heard.Count(e => e == "started") == 2, 5, "the timer over and again");
            Assert.Equal(new[] { "go", "started", "bonus", "fine", "over", "started" }, heard);
            Enter(player);
            var code = Land.BuildedObjects[0].GetComponent<TimerComponentCode>();
            Assert.Equal((5, "go", "over", 60, 62, true), (code.timeInSeconds, code.eventToPlay.id, code.OnTimerOverEvent.id, code.AddSecondAmountEvent, code.ReduceSecondAmountEvent, code.isLoop));
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void TriggerZoneTellsThePlayerOrTaggedObjectsComingAndGoing()
        {
            using var world = new World();
            var (player, wall) = Wall(world);
            var ui = AddComponent<TriggerComponentCodeUI>(ComponentType.Trigger);
            // The first trigger, on the wall, keeps the default shape and target and sets the
            // box's X size to 4.
            Type(ui.sizeXboxFiled, "4");
            Type(ui.triggerEnterSendEventFiled, "in");
            Type(ui.triggerExitSendEventFiled, "out");
            Pick("Basic", 1, 0, 0);
            Select(Land.BuildedObjects.Last());
            ui = AddComponent<TriggerComponentCodeUI>(ComponentType.Trigger);
            // On a second model the shape and target take option 1 each, which the final check
            // reads back as a radius and a tag list.
            Assert.True(UIInput.Choose(ui.shapeDp, 1) && UIInput.Choose(ui.targetDp, 1));
            Type(ui.radiusFiled, "2");
            foreach (var tag in new[] { "crate", "ball" })
            {
                UIInput.Click(ui.addTagListObject.transform.Find("Add Tag").gameObject);
                Type(ui.createdAddObjets.Last().GetComponentInChildren<TMP_InputField>(), tag);
            }
            Type(ui.triggerEnterSendEventFiled, "hit");
            Open(ui);
            // Closing and opening the panel again must keep the two tags, which the final check
            // still finds.
            Open(ui); // closed and opened again
            Pick("Basic", 1, 0, 0);
            Select(Land.BuildedObjects.Last());
            Properties();
            // A third model gets the tag ball through its default panel, making it a target of the
            // second trigger.
            var position = Panels<DefaultComponentUI>(ComponentType.Default).Single();
            Open(position);
            Type(position.tagField, "ball");
            Leave();
            var heard = Listen();
            WalkOn(player);
            var ball = LandD36.BuildedObjects[2].transform;
            // The ball is moved 10 m away first so that it enters the second zone only when it is
            // moved back at the end.
            ball.position += Vector3.right * 10;
            // Moving the player onto the wall raises in, and stepping 10 m back raises out. The
            // second trigger reacts only to the tagged ball, raising hit.
            player.transform.position = wall.transform.position;
            Engine.RunFor(0.1f);
            player.transform.position += Vector3.back * 10;
            Engine.RunFor(0.1f);
            ball.position -= Vector3.right * 10;
            Engine.RunFor(0.1f);
            Assert.Equal(new[] { "in", "out", "hit" }, heard);
            Enter(player);
            var codes = Land.BuildedObjects.Take(2).Select(m => m.GetComponent<TriggerComponentCode>()).ToArray();
            // Each trigger is written as shape, size or radius, target, enter id, then exit id or
            // tags. The first reads 0 4 0 in out, while the second has no exit event, so its tags
            // crate,ball follow hit.
            Assert.Equal(new[] { "0 4 0 in out", "1 2 1 hit crate,ball" }, codes.Select(c => c.colliderType + " " + (c.colliderType == 0 ? c.boxSizeX : c.radius) + " " + c.targetType + " " + c.triggerEnterEvent.id + " " + (c.triggerExitEvent?.id ?? string.Join(",", c.tagsList))));
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void ValueCounterCountsItsListsOnTheHudOrASliderAndTellsTheTarget()
        {
            using var world = new World();
            var (player, _) = Wall(world);
            // Counter adds a value counter with a target, a display choice and one add event coin,
            // and returns its panel for further settings.
            ValueCounterComponentCodeUI Counter(string target, int shownOn)
            {
                var ui = AddComponent<ValueCounterComponentCodeUI>(ComponentType.ValueCounter);
                Type(ui.targetValueField, target);
                Assert.True(UIInput.Choose(ui.targetNumber, shownOn));
                UIInput.Click(ui.configPartObject.transform.Find("Add Event").gameObject);
                Type(ui.createdAddObjets.Single().GetComponentInChildren<TMP_InputField>(), "coin");
                return ui;
            }
            // The first counter shows on the HUD with choice 0 and target 3, plus text format 2,
            // the subtract event trap and the match event full. The second shows on a slider with
            // choice 1 and target 4.
            var hudCounter = Counter("3", 0);
            Assert.True(UIInput.Choose(hudCounter.textTypeFormat, 2));
            UIInput.Click(hudCounter.configPartObject.transform.Find("Add Subtract Event").gameObject);
            Type(hudCounter.createdReduceObjets.Single().GetComponentInChildren<TMP_InputField>(), "trap");
            Type(hudCounter.onValuesMatchedSendField, "full");
            Counter("4", 1);
            Leave();
            var heard = Listen();
            WalkOn(player);
            var hud = ReferenceManager.Instance.valueCounterHud;
            Engine.RunFor(0.1f); // the counters start on the land's next physics step
            // Before any event the HUD shows 0 out of 3.
            Assert.Equal((true, "0 out of 3"), (hud.gameObject.activeSelf, hud.hudText.text));
            Raise("coin");
            Raise("coin");
            Raise("trap");
            // Two coins and a trap leave the HUD counter at 2 − 1 = 1. The slider counter has no
            // subtract event, so it stands at 2 of 4, a fill of 0.5.
            Assert.Equal("1 out of 3", hud.hudText.text);
            var slider = LandD36.BuildedObjects[0].GetComponents<ValueCounterComponentCode>()[1].sliderObject;
            Assert.Equal(0.5f, slider.GetComponentsInChildren<UnityEngine.UI.Image>()[1].fillAmount);
            // The slider sits 0.4 above the player's head.
            Assert.Equal(player.playerHead.position + Vector3.up * 0.4f, slider.transform.position);
            Raise("coin");
            Raise("coin");
            // Two more coins bring the HUD counter to 3, which raises full and hides the HUD.
            Assert.Equal("full", heard.Last());
            Assert.False(hud.gameObject.activeSelf);
            Enter(player);
            var codes = Land.BuildedObjects[0].GetComponents<ValueCounterComponentCode>();
            // The second counter saves text type 0, no subtract events and no match event, which
            // leaves two spaces and an empty id at its end.
            Assert.Equal(new[] { "3 0 2 coin trap full", "4 1 0 coin  " }, codes.Select(c => c.targetValue + " " + c.targetNumber + " " + c.textType + " " +
                string.Join(",", c.eventsToAdd.Select(e => e.id)) + " " + string.Join(",", c.eventsToReduce.Select(e => e.id)) + " " + c.onValueMatchedEvent?.id));
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void ValueCounterTellsTheTargetWhenAStepPassesIt()
        {
            using var world = new World();
            var (player, _) = Wall(world);
            var ui = AddComponent<ValueCounterComponentCodeUI>(ComponentType.ValueCounter);
            Type(ui.targetValueField, "10");
            // Each add event raises the count by 3 rather than 1.
            Type(ui.addSubstractAmountField, "3");
            UIInput.Click(ui.configPartObject.transform.Find("Add Event").gameObject);
            Type(ui.createdAddObjets.Single().GetComponentInChildren<TMP_InputField>(), "coin");
            Type(ui.onValuesMatchedSendField, "full");
            Leave();
            var heard = Listen();
            WalkOn(player);
            Engine.RunFor(0.1f);
            for (int i = 0; i < 4; i++) Raise("coin"); // 3, 6, 9, then 12 passes 10
            Assert.Equal("full", heard.Last());
            Assert.Equal(0, Engine.ExceptionCount);
        }
    }
}
