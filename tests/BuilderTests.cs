/*
 * Drives the land builder end to end through its UI, using the BuilderKit steps, with each test in
 * its own World that is disposed when the test ends. Most tests seed land d36 with a saved build,
 * enter with Ctrl+click and act through named HUD paths. They then check the builder's state, the
 * server's stored builds, profiles and balance, or PlayerPrefs. Saves, purchases and exits finish
 * frames later, so the tests wait on UI signals with World.RunUntil. Most tests finish by
 * asserting that the engine logged no exception while they ran.
 */
using System.Linq;
using RLD;
using StarterAssets;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static Tests.BuilderKit;

namespace Tests
{
    /// <summary>The land builder on the account's own land d36.</summary>
    public class BuilderTests
    {
        /// <summary>A wall with an input button component (key 3), as LandCode saves it.</summary>
        const string Wall = "0;0;0;0;;;;(125,1,15);(0,0,0);(1,1,1);-1;ib;InputButton[Button[ib1[1[{True{{{{3{Pressed>1>{Released>1>{;0;Button;True;-1;*";

        /// <summary>
        /// True when the first autosave control's button can be clicked again; the tests use this
        /// to tell that a save has finished and the builder has released its controls.
        /// </summary>
        static bool SaveButtonFree => Builder.Instance.autoSaveObjects[0].GetComponent<UnityEngine.UI.Button>().interactable;
        /// <summary>
        /// Text of the spawned save popup, or null while no popup exists, because the
        /// null-conditional call stops at a failed Find; waits use this null to see that the popup
        /// has gone.
        /// </summary>
        static string SavePopup => GameObject.Find("Save Popup(Clone)")?.GetComponentInChildren<TMP_Text>().text;

        [Fact]
        public void CtrlClickOpensTheBuilderWithTheSavedBuildAndPublishingSavesAndReturns()
        {
            using var world = new World();
            // Seeding the Wall record means the builder must load a model that carries an
            // InputButton component rather than starting from an empty land.
            var player = Play(world, Wall);
            var b = Enter(player);
            var wall = Land.BuildedObjects.Single();
            Assert.Equal(new Vector3(125, 1, 15), wall.transform.position);
            Assert.Equal(new[] { ComponentType.Default, ComponentType.InputButton }, wall.attachedComponents.Select(c => c.ComponentType));
            Assert.Equal(3, ((InputButtonComponentCode)wall.attachedComponents[1]).keySelection);
            Assert.Equal("Vertex Limit : 200/1000", b.vertexUsedText.text);
            // While the builder is open, the walking player, the interactions manager and the game
            // manager must all be inactive, so any one of them being active fails the test.
            Assert.False(player.gameObject.activeSelf || InteractionsManager.Instance.gameObject.activeSelf || gamemanager.Instance.gameObject.activeSelf);

            Pick("Basic", 1, 0, 0);
            Click("HUD/Save");
            // A plain save blocks the HUD until its panel closes; opening Save And Exit before
            // SaveButtonFree is true again could click disabled controls.
            World.RunUntil(() => SaveButtonFree, 3, "the save's panel to close"); // the save holds on 2 s more
            Click("HUD/Exit/Save And Exit");
            // Cancel on the save warning must leave the builder open, which the check on hudPanel
            // below confirms.
            Click("Save Warning/Cancel");
            Assert.True(b.hudPanel.activeSelf);
            Click("HUD/Exit/Save And Exit");
            Click("Save Warning/Save");
            Click("Publish Warning/Publish");
            World.RunUntil(() => Builder.Instance == null, 10, "the publish and the exit");
            var (saved, published, image) = world.Server.Builds("d36");
            Assert.Equal(saved, published);
            // Records in a saved build are separated by '*', and RemoveEmptyEntries drops the
            // empty piece after the trailing separator, so two models give exactly two records.
            var records = saved.Split('*', System.StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(2, records.Length);
            // Positions are stored relative to the land, so the wall at world (125,1,15) minus the
            // land origin (110,-0.1,0) is saved as (15,1.1,15).
            Assert.StartsWith("0;0;0;0;;;;(15,1.1,15);(0,0,0);(1,1,1);-1;ib;Default[", records[0]); // local to the land at (110,-0.1,0)
            Assert.Contains("%InputButton[Button[ib1[1[{True{{{{3{Pressed>1>{Released>1>{%", records[0]);
            Assert.StartsWith("0;1;0;0;", records[1]);
            Assert.Equal("d36-1", image); // the picture of profile 1
            Assert.True(player.gameObject.activeSelf && player.followCamera.gameObject.activeSelf && InteractionsManager.Instance.gameObject.activeSelf);
            Assert.False(InGamePermissionManager.Instance.IsBuildingOnLand || InGamePermissionManager.Instance.IsFreezed);

            Engine.RunFor(1);
            // Entering again builds a new builder that reloads the published build; this checks
            // that both models and the wall's component survived the round trip.
            Enter(player);
            Assert.Equal(new[] { new Vector3(125, 1, 15), new Vector3(125, 0.5f, 29.5f) }, Land.BuildedObjects.Select(m => m.transform.position));
            Assert.Equal(ComponentType.InputButton, Land.BuildedObjects[0].attachedComponents[1].ComponentType);
            Assert.Equal(0, Engine.ExceptionCount);
        }
    
        [Fact]
        public void AutosaveRunsWhileSwitchedOnAndTheSaveShowsTheAnswer()
        {
            using var world = new World();
            var player = Play(world, Wall);
            Enter(player);
            Pick("Basic", 1, 0, 0);
            // Waiting one full autosave delay plus a second, with autosave still off, must leave
            // the stored build byte for byte equal to the seeded Wall.
            Engine.RunFor(HomeBuilder.Instance.TimeDelayToSave + 1);
            Assert.Equal(Wall, world.Server.Builds("d36").Saved); // autosave starts switched off

            Click("HUD/Toolbox/Settings Tool");
            Click("Settings Panel/Auto Save");
            // Turning the switch on stores it in PlayerPrefs, and that stored value is what a
            // later builder reads back.
            Assert.Equal(1, PlayerPrefs.GetInt("AutoSaveInLands"));
            World.RunUntil(() => SavePopup == "Land Successfully Saved !", HomeBuilder.Instance.TimeDelayToSave + 2, "the autosave");
            // While the autosave is running, the save controls stay disabled, so SaveButtonFree is
            // false even though the popup already shows success.
            Assert.False(SaveButtonFree); // the controls wait for the save
            Assert.Contains("0;1;0;0;", world.Server.Builds("d36").Saved);
            World.RunUntil(() => SaveButtonFree && SavePopup == null, 4, "the autosave to end");

            Click("HUD/Exit/Save And Exit");
            Click("Save Warning/Exit Without Saving");
            World.RunUntil(() => Builder.Instance == null, 5, "the exit");
            Engine.RunFor(1);
            Enter(player);
            // Exiting without saving destroys this builder, so the switch can show On only if the
            // new builder restores it from the stored preference.
            Click("HUD/Toolbox/Settings Tool"); // a new builder: the switch shows what was stored
            Assert.True(Builder.Instance.settingsObject.transform.Find("Auto Save/On").gameObject.activeSelf && HomeBuilder.Instance.autoSaveEnable);

            // Giving the land to a second account makes the server refuse this account's save; the
            // popup then shows "Failed !" followed by the server's raw JSON answer.
            world.Server.CreateAccount("other@example.com", "Other1234", "Other");
            world.Server.GiveLand("other@example.com", "d36", "Lakeside", "3601");
            Click("HUD/Save");
            World.RunUntil(() => SavePopup?.StartsWith("Failed !") == true, 3, "the refused save");
            Assert.Equal("Failed !{\"status\":\"error\",\"msg\":\"This land is not yours.\"}", SavePopup);
            Assert.Equal(0, Engine.ExceptionCount);
        }
    
        [Fact]
        public void SavesOfANeverSavedLandKeepItsOneProfile()
        {
            using var world = new World();
            // No saved build is given to Play, so the land has never been saved before the first
            // save.
            Enter(Play(world));
            Pick("Basic", 1, 0, 0);
            // Two saves are made in a row, and each one waits for its success popup and then for
            // the controls to free up before the next save can be clicked.
            for (int i = 0; i < 2; i++)
            {
                Click("HUD/Save");
                World.RunUntil(() => SavePopup == "Land Successfully Saved !", 3, "the save");
                World.RunUntil(() => SaveButtonFree && SavePopup == null, 4, "the save to end");
            }
            Leave();
            // After two saves and a publish, the server must still hold a single profile for the
            // land rather than one per save.
            Assert.Equal(new[] { "1 empty True" }, world.Server.Profiles("d36").Select(p => p.Profile));
            Assert.Contains("0;1;0;0;", world.Server.Builds("d36").Published);
        }

        [Fact]
        public void TheOtherLandsSettingShowsOrHidesTheOtherLandsWhileBuilding()
        {
            using var world = new World();
            world.Server.PublishBuild("a2", "0;0;0;0;;;;(95,1,10);(0,0,0);(2,2,2);-1;w1;-1;0;Wall;True;-1;*");
            Enter(Play(world));
            var other = MeshCreator.Instance.ReturnLandByLandId("a2").landObject.GetComponent<LandCode>();
            // While the setting is unset, other lands' objects are hidden during building; the
            // first toggle shows them, the second hides them again and stores 0.
            Assert.False(other.landObjectsParent.activeSelf); // hidden while the setting is unset

            Click("HUD/Toolbox/Settings Tool");
            Click("Settings Panel/Other Lands");
            Assert.True(other.landObjectsParent.activeSelf);
            Click("Settings Panel/Other Lands");
            Assert.False(other.landObjectsParent.activeSelf);
            Assert.Equal(0, PlayerPrefs.GetInt("OtherLandsVisibility"));
            Leave();
            // Closing the builder shows other lands regardless of the stored setting.
            Assert.True(other.landObjectsParent.activeSelf); // every land shows again once the builder closes
        }

        [Fact]
        public void CatalogueListsThePacksAndPlacesTheChosenModelOnTheLand()
        {
            using var world = new World();
            var b = Enter(Play(world));
            Assert.Equal(new[] { "Basic", "Me Child" }, b.packSelectionCreatedUis.Select(p => p.nameText.text));
            // Indices are positions in the listed entries: category 2 is Media in the list
            // asserted below, and type 1 is Videos, so model 0 is the only video model, with 100
            // vertices.
            Pick("Basic", 2, 1, 0);
            Assert.Equal(new[] { "Buildings", "Nature", "Media" }, b.modelCategoryCreatedUis.Select(c => c.nameText.text));
            Assert.Equal(new[] { "Frames", "Videos" }, b.modelTypeCreatedUis.Select(c => c.nameText.text));
            Assert.Equal("100 V", b.modelSelectionCreatedUis.Single().vertexShowText.text);

            var video = Land.BuildedObjects.Single();
            Assert.Equal(LandNftType.Video, video.GetComponent<NftShowerOnLandForModel>().landNftType);
            Bounds land = Land.GetComponent<Renderer>().bounds, model = video.GetComponent<Renderer>().bounds;
            // The placed model must lie inside the land's x and z footprint and rest on or above
            // the land's top surface.
            Assert.True(land.min.x <= model.min.x && model.max.x <= land.max.x && land.min.z <= model.min.z && model.max.z <= land.max.z && model.min.y >= land.max.y);
            Assert.Equal("Vertex Limit : 100/1000", b.vertexUsedText.text);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void CatalogueRefusesPastTheVertexLimitAndTheMusicAndVideoPlayerLimits()
        {
            using var world = new World();
            // Builds one saved record for the given model, placed at x on the row z=5 with the id
            // p followed by x; the trailing '*' ends the record so that several calls can be
            // joined.
            string Player(string model, int x) => model + ";;;;(" + x + ",1,5);(0,0,0);(1,1,1);-1;p" + x + ";-1;0;;True;-1;*";
            var b = Enter(Play(world, Player("0;2;0;0", 115) + Player("0;2;0;1", 118) + Player("0;2;1;0", 121)));
            // Each of these picks is refused while the seeded players already fill that kind's
            // limit, shown by its popup, and the model count stays at three.
            Pick("Basic", 2, 0, 0);
            Assert.True(b.musicPlayerExceedPupUp.activeSelf);
            Pick("Basic", 2, 1, 0);
            Assert.True(b.musicVideoExceedPupUp.activeSelf);
            Assert.Equal(3, Land.BuildedObjects.Count);

            // Each wall adds 200 vertices: 500, then 700, 900 and 1100, so the first three fit
            // while the total is under 1000 and the fourth is refused with the vertex popup,
            // leaving six models.
            for (int i = 0; i < 4; i++) Pick("Basic", 0, 0, 0); // 500 of 1000 vertices used: walls fit while under the limit
            Assert.True(b.veticesExceedPupUp.activeSelf);
            Assert.Equal((6, "Vertex Limit : 1100/1000"), (Land.BuildedObjects.Count, b.vertexUsedText.text));
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void PackThatMustBeBoughtAsksForThePurchaseAndIsGivenOncePaid()
        {
            using var world = new World();
            var player = Play(world);
            var b = Enter(player);
            var popup = b.assetPurchaser.purchaseLandPopUpUi;
            Pick("Me Child", 0, 0, 0);
            // Picking from an unbought pack places nothing and opens the purchase popup instead.
            Assert.Empty(Land.BuildedObjects);
            Assert.True(popup.transform.parent.gameObject.activeSelf);
            Assert.Equal("Are you sure to buy Me Child with 500 $BABA ?", popup.descText.text);
            UIInput.Click(popup.transform.Find("Confirm").gameObject);
            World.RunUntil(() => b.assetPurchaser.failedPurchaseObject.activeSelf, 3, "the refused purchase");
            Assert.Contains("You don't have enough BABA token.", b.assetPurchaser.failedPurchaseText.text);

            world.Server.GiveBalance(World.Email, 500);
            Click("HUD/Model Pack/Pack Panel/Back To Packs");
            // With the model panel open, the test goes back to the packs and clicks the pack's
            // purchase overlay, reopening the same popup now that the balance covers the 500
            // price.
            UIInput.Click(b.packSelectionCreatedUis[1].purchasablePackObject);
            UIInput.Click(popup.transform.Find("Confirm").gameObject);
            World.RunUntil(() => b.assetPurchaser.sucessPurchaseObject.activeSelf, 3, "the purchase");
            Assert.Equal(0, world.Server.Balance(World.Email));

            Click("HUD/Exit/Save And Exit");
            Click("Save Warning/Exit Without Saving");
            World.RunUntil(() => Builder.Instance == null, 5, "the exit");
            Engine.RunFor(1);
            Enter(player);
            // Exiting without saving still keeps the purchase, so a new builder hides the purchase
            // overlay and picking from the pack places the model.
            Assert.False(Builder.Instance.packSelectionCreatedUis[1].purchasablePackObject.activeSelf);
            Pick("Me Child", 0, 0, 0);
            Assert.Single(Land.BuildedObjects);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void ToolboxSelectsDuplicatesDeletesAndUndoes()
        {
            using var world = new World();
            var b = Enter(Play(world, Wall));
            var wall = Land.BuildedObjects.Single();
            var gizmos = b.rtObjectSelectionGizmos;
            Click("HUD/Tabs/Hierarchy Tab");
            // The row is searched by its model only, without isBeingUsed, unlike
            // BuilderKit.Select; this relies on the wall having exactly one row.
            var row = b.hierarcheyObject.GetComponent<HierarcheyCode>().allCreatedObjectHierarcheys.Single(r => r.relatedBcm == wall);
            UIInput.Click(row.gameObject);
            Assert.True(row.GetComponent<UnityEngine.UI.Image>().enabled);
            Assert.Same(wall.gameObject, b.currentEditingObject);
            Click("HUD/Toolbox/Rotate");
            Assert.Equal(ObjectSelectionGizmoId.RotationGizmo, gizmos.WorkGizmoId);
            Click("HUD/Toolbox/Box Scale");
            Click("HUD/Toolbox/Scale");
            Assert.Equal(ObjectSelectionGizmoId.BoxScaleGizmo, gizmos.WorkGizmoId);
            Assert.Equal(b.boxScalingOnSpritePress, b.boxScalingImage.sprite);

            // The copy becomes the selection and carries the wall's components and key, so the
            // vertex total doubles from 200 to 400.
            Click("HUD/Toolbox/Duplicate");
            var copy = Land.BuildedObjects[1];
            Assert.Same(copy.gameObject, b.currentEditingObject);
            Assert.Equal(new[] { ComponentType.Default, ComponentType.InputButton }, copy.attachedComponents.Select(c => c.ComponentType));
            Assert.Equal(3, ((InputButtonComponentCode)copy.attachedComponents[1]).keySelection);
            Assert.Equal("Vertex Limit : 400/1000", b.vertexUsedText.text);
            Click("HUD/Toolbox/Delete");
            Assert.Equal(new[] { wall }, Land.BuildedObjects);
            Assert.False(copy.gameObject.activeSelf);
            Assert.Equal("Vertex Limit : 200/1000", b.vertexUsedText.text);
            Click("HUD/Toolbox/Undo");
            Assert.Equal(new[] { wall, copy }, Land.BuildedObjects);
            Assert.Equal("Vertex Limit : 400/1000", b.vertexUsedText.text);
            // Redo repeats the delete, so only the wall is left; the two undos that follow first
            // bring the copy back and then remove it by undoing the duplicate, leaving the wall
            // selected.
            Click("HUD/Toolbox/Redo");
            Assert.Equal(new[] { wall }, b.builderCreatedModels);
            Click("HUD/Toolbox/Undo");
            Click("HUD/Toolbox/Undo");
            Assert.Equal(new[] { wall }, Land.BuildedObjects);
            Assert.Same(wall.gameObject, b.currentEditingObject);

            Click("HUD/Toolbox/Focus");
            Assert.Equal(wall.transform.position, HomeBuilder.Instance.rTFocusCamera.FocusPoint);
            // In extrude mode, Duplicate must add no model and the gizmo must stay on extrude, so
            // the count stays at one.
            Click("HUD/Toolbox/Extrude Duplicate");
            Click("HUD/Toolbox/Duplicate");
            Assert.Equal((1, ObjectSelectionGizmoId.ExtrudeGizmo), (Land.BuildedObjects.Count, gizmos.WorkGizmoId));
            Click("HUD/Toolbox/Multi Select");
            Click("HUD/Toolbox/Snap");
            Assert.True(b.multiSelecting && b.snapActive);

            Click("HUD/Toolbox/Full Screen");
            Assert.False(b.hudPanel.activeSelf);
            Click("Full Screen Panel/Exit Full Screen");
            Click("HUD/Toolbox/Settings Tool");
            Click("HUD/Toolbox/Shortcuts");
            // Opening the shortcuts panel must hide the settings panel that was just opened.
            Assert.True(b.shortCutsPc.activeSelf && !b.settingsObject.activeSelf);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void MoveGizmoDragCarriesTheSelectionAndTheOpenPanelShowsWhereItEnded()
        {
            using var world = new World();
            Enter(Play(world, Wall));
            var wall = Land.BuildedObjects.Single();
            Select(wall);
            var ui = Properties().createdComponentUiObjects.Select(o => o.GetComponent<DefaultComponentUI>()).Single(u => u != null);
            Click("HUD/Toolbox/Move");
            // Hovering nothing keeps the UI from taking the mouse press, so the press reaches the
            // move gizmo.
            UIInput.Hover(null);
            var start = wall.transform.position;
            var camera = HomeBuilder.Instance.rTFocusCamera.TargetCamera;
            // The press starts at the wall's screen point, where the gizmo sits; a move of 50
            // pixels to the right with a step after each input must carry the wall along +x.
            Input.mousePosition = camera.WorldToScreenPoint(start);
            Input.PressKey(KeyCode.Mouse0);
            Engine.Step();
            Input.mousePosition += new Vector3(50, 0, 0);
            Engine.Step();
            Input.ReleaseKey(KeyCode.Mouse0);
            Engine.Step();
            Assert.True(wall.transform.position.x > start.x + 0.1f);
            // The open panel's x field must show the wall's new local x, formatted with the
            // invariant culture, which shows that the panel follows a drag as well as typing.
            Assert.Equal(wall.transform.localPosition.x.ToString(System.Globalization.CultureInfo.InvariantCulture), ui.xPositionField.text);
            Assert.Equal(0, Engine.ExceptionCount);
        }
    }
}
