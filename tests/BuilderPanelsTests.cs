using System.Linq;
using AdvancedColorPicker;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static Tests.BuilderKit;

namespace Tests
{
    /// <summary>The builder's material, hierarchy, properties and profile panels on land d36.</summary>
    public class BuilderPanelsTests
    {
        /// <summary>
        /// One record of a land string, ending in '*' like the records of a published build;
        /// Record("0;0;0;0", 115, "Wall") gives
        /// "0;0;0;0;;;;(115,1,15);(0,0,0);(1,1,1);-1;Wall;-1;0;Wall;True;-1;*", with the name in
        /// two fields and only x varying.
        /// </summary>
        static string Record(string model, int x, string name) => model + ";;;;(" + x + ",1,15);(0,0,0);(1,1,1);-1;" + name + ";-1;0;" + name + ";True;-1;*";

        [Fact]
        public void MaterialOfASlotIsReplacedCountedRefusedPastTheLimitAndKept()
        {
            using var world = new World();
            world.Server.SetLandClass("d36", 1); // a land of two materials
            var player = Play(world);
            var b = Enter(player);
            Click("HUD/Tabs/Properties Tab");
            Click("HUD/Properties/Properties Panel/Materials Tab"); // nothing selected yet
            // With no model selected, the materials tab shows the outline options instead of the
            // material panel.
            Assert.True(b.outlineOptionesProperties[0].activeSelf && !b.materialPanel.activeSelf);
            Pick("Basic", 0, 0, 0);
            var wall = Land.BuildedObjects.Single();
            Assert.Equal("1/2", b.materialUsedText.text);
            Select(wall);
            Click("HUD/Tabs/Properties Tab");
            Click("HUD/Properties/Properties Panel/Materials Tab");
            UIInput.Click(b.matPlaceSelectionCreatedUis.Single().selectBtn);
            Assert.Equal(new[] { "Walls", "Woods" }, b.matCategoryCreatedUis.Select(c => c._text.text));
            UIInput.Click(b.matSelectionCreatedUis[1].selectBtn);
            // The second entry of the first category applies "Brick" as the slot's material number
            // 1, and the counter stays at "1/2" because only one distinct material is used.
            Assert.Equal(("Brick", 1), (wall.GetComponent<MeshRenderer>().sharedMaterial.name, wall.materialNumbers[0]));
            Assert.True(b.materialPlaceSelectPanel.activeSelf);

            Pick("Basic", 0, 0, 0);
            var other = Land.BuildedObjects[1];
            Assert.Equal("2/2", b.materialUsedText.text);
            Select(other);
            Click("HUD/Tabs/Properties Tab");
            Click("HUD/Properties/Properties Panel/Materials Tab");
            UIInput.Click(b.matPlaceSelectionCreatedUis.Single().selectBtn);
            UIInput.Click(b.matCategoryCreatedUis[1].selectBtn);
            UIInput.Click(b.matSelectionCreatedUis[0].selectBtn);
            // A third material would exceed the land class's limit of two, so the popup opens and
            // the second model keeps its material.
            Assert.True(b.matExceedPupUp.activeSelf);
            Assert.Equal(("Plaster", "2/2"), (other.GetComponent<MeshRenderer>().sharedMaterial.name, b.materialUsedText.text));

            // Leaving without publishing and re-entering shows that the saved build alone carries
            // both materials.
            Leave(publish: false);
            Enter(player);
            Assert.Equal(new[] { "Brick", "Plaster" }, Land.BuildedObjects.Select(m => m.GetComponent<MeshRenderer>().sharedMaterial.name));
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void HierarchyListsSearchesHidesRenamesOpensAndDeletesTheModels()
        {
            using var world = new World();
            // Three records joined into one land string; the hierarchy must list them in this
            // record order.
            var player = Play(world, Record("0;0;0;0", 115, "Front Wall") + Record("0;0;0;0", 120, "Back Wall") + Record("0;1;0;0", 125, "Tree"));
            var b = Enter(player);
            Click("HUD/Tabs/Hierarchy Tab");
            var rows = HierarcheyCode.Instance.allCreatedObjectHierarcheys.Where(r => r.isBeingUsed).ToArray();
            Assert.Equal(new[] { "Front Wall", "Back Wall", "Tree" }, rows.Select(r => r.nameTextFiled.text));
            UIInput.Type(HierarcheyCode.Instance.searchBartField, "wall");
            Engine.Step();
            // One step after typing is too soon for the search, so the row that does not match is
            // still shown.
            Assert.True(rows[2].gameObject.activeSelf); // the search waits for the typing to stop
            Engine.RunFor(0.3f);
            // The search ignores case: "wall" matches "Front Wall" and "Back Wall" but hides
            // "Tree".
            Assert.Equal(new[] { true, true, false }, rows.Select(r => r.gameObject.activeSelf));
            UIInput.Type(HierarcheyCode.Instance.searchBartField, "");
            Engine.Step();
            Assert.True(rows[2].gameObject.activeSelf);

            UIInput.Click(rows[0].gameObject);
            Assert.Same(rows[0].relatedBcm.gameObject, b.currentEditingObject);
            UIInput.Click(rows[0].transform.Find("Show").gameObject);
            // The Show toggle hides the model and clears its row's tick, and the hidden state
            // outlives the reload.
            Assert.False(rows[0].relatedBcm.gameObject.activeSelf || rows[0].activeTikObject.activeSelf);
            UIInput.Click(rows[2].transform.Find("Rename").gameObject);
            Type(rows[2].nameTextFiled, "Oak Tree");
            Assert.Equal("Oak Tree", rows[2].relatedBcm.modelName);
            UIInput.Click(rows[1].transform.Find("Properties").gameObject);
            Assert.Equal("Back Wall", PropertiesCode.Instance.nameTextFiled.text);
            Assert.Same(rows[1].relatedBcm.gameObject, b.currentEditingObject);
            Click("HUD/Tabs/Hierarchy Tab");
            UIInput.Click(rows[1].transform.Find("Delete").gameObject);
            Engine.RunFor(0.3f);
            // Deletion also needs the short wait before the hierarchy drops the row.
            Assert.Equal(new[] { "Front Wall", "Oak Tree" }, HierarcheyCode.Instance.allCreatedObjectHierarcheys.Where(r => r.isBeingUsed).Select(r => r.nameTextFiled.text));

            Leave(publish: false);
            Enter(player);
            // After the reload "Front Wall" stays hidden, the rename to "Oak Tree" is kept and
            // "Back Wall" is gone.
            Assert.Equal(new[] { ("Front Wall", false), ("Oak Tree", true) }, Land.BuildedObjects.Select(m => (m.modelName, m.gameObject.activeSelf)));
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void PropertiesPanelAddsEditsCopiesOrdersRenamesAndDeletesComponentsThatPlayAndReload()
        {
            using var world = new World();
            var player = Play(world);
            Enter(player);
            Pick("Basic", 0, 0, 0);
            var wall = Land.BuildedObjects.Single();
            Select(wall);
            var activation = AddComponent<ActivisionComponentCodeUI>(ComponentType.Activation);
            Type(activation.eventToDisableFiled, "hi de!");
            // The event field keeps only letters, so "hi de!" becomes the event id "hide"; index 0
            // holds the Default component.
            Assert.Equal("hide", ((ActivisionComponentCode)wall.attachedComponents[1]).eventToDisable.id);
            Option(activation, "Edit Name");
            Type(activation.nameFiled, "Door");
            Option(activation, "Duplicate");
            Click("HUD/Properties/Properties Panel/Components Panel/Paste Component");
            var copy = (ActivisionComponentCode)wall.attachedComponents[2];
            // The pasted copy carries the same event and gets order name "2".
            Assert.Equal(("hide", "2"), (copy.eventToDisable.id, copy.orderName));
            Engine.Step();
            var copyPanel = Panels<ActivisionComponentCodeUI>(ComponentType.Activation)[1];
            Option(copyPanel, "Edit Name");
            Type(copyPanel.nameFiled, "");
            // An empty name falls back to the component type joined by '#' to the order name.
            Assert.Equal("Activation#2", copy.customName);
            Option(copyPanel, "Move Up");
            Assert.Same(copy, wall.attachedComponents[1]);
            // After Move Up the copy is first among the activation panels, so deleting panel 0
            // removes the copy and leaves "Door".
            Option(Panels<ActivisionComponentCodeUI>(ComponentType.Activation)[0], "Delete");
            Assert.Equal(new[] { "Default", "Door" }, wall.attachedComponents.Select(c => c.customName ?? "Default"));

            var position = Panels<DefaultComponentUI>(ComponentType.Default).Single();
            Open(position);
            Type(position.yRotationField, "90");
            Type(position.tagField, "door");
            Type(position.layerField, "walls");
            Assert.True(UIInput.Choose(position.spaceDropDown, 1) && UIInput.Choose(position.handlePositionDropDown, 2));
            // Handle position 2 is the choice that shows the custom pivot object.
            Assert.True(position.customPivotObject.activeSelf);
            Assert.Equal(90, wall.transform.eulerAngles.y, 3);
            var values = wall.GetComponent<DefaultComponentCode>();
            Assert.Equal(("door", "walls", 1, 2), (values.tag, values.layer, values.spaceValue, values.handlePositionValue));

            Pick("Basic", 0, 0, 0);
            var other = Land.BuildedObjects[1];
            Select(other);
            Properties();
            var otherPosition = Panels<DefaultComponentUI>(ComponentType.Default).Single();
            Open(otherPosition);
            // Tag and layer typed on the first model are offered as suggestions on the second, as
            // is the event "hide".
            Suggest(otherPosition.tagField, "door");
            Suggest(otherPosition.layerField, "walls");
            Suggest(AddComponent<ActivisionComponentCodeUI>(ComponentType.Activation).eventToToggleFiled, "hide");
            var light = AddComponent<LightComponentCodeUI>(ComponentType.Light);
            UIInput.Click(light.lightColor.gameObject);
            Engine.Step();
            light.activeColorPicker.GetComponentInChildren<ColorPicker>().CurrentColor = Color.red;
            // The light colour is stored as "r|g|b|a" components: red gives "1|0|0|1".
            Assert.Equal((Color.red, "1|0|0|1"), (light.lightColor.colorShowCase.color, ((LightComponentCode)other.attachedComponents[2]).lightColor));

            Leave();
            WalkOn(player);
            Raise("hide");
            // After publishing, raising "hide" disables the wall through its disable event and
            // turns the other model off through its toggle event, so both end inactive.
            Assert.Equal(new[] { false, false }, LandD36.BuildedObjects.Select(m => m.gameObject.activeSelf));
            Enter(player);
            // Each component is read back as type and custom name; the second model's activation
            // reloads with no custom name.
            Assert.Equal(new[] { "Default[[", "Activation[Door[", "Default[[", "Activation[[", "Light[[" },
                Land.BuildedObjects.SelectMany(m => m.attachedComponents).Select(c => c.ComponentType + "[" + c.customName + "["));
            var saved = Land.BuildedObjects.Select(m => m.GetComponent<DefaultComponentCode>()).ToArray();
            Assert.Equal(new[] { ("door", "walls"), ("door", "walls") }, saved.Select(d => (d.tag, d.layer)));
            Assert.Equal("hide", Land.BuildedObjects[1].GetComponent<ActivisionComponentCode>().eventToToggle.id);
            Assert.Equal("1|0|0|1", Land.BuildedObjects[1].GetComponent<LightComponentCode>().lightColor);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void ComponentLimitsPerObjectAndPerLandOpenThePopupAndAPrizeBringsAGameStarter()
        {
            using var world = new World();
            var b = Enter(Play(world));
            Pick("Basic", 0, 0, 0);
            Pick("Basic", 0, 0, 0);
            var (wall, other) = (Land.BuildedObjects[0], Land.BuildedObjects[1]);
            Select(wall);
            Assert.NotNull(AddComponent<PrizeComponentCodeUI>(ComponentType.Prize));
            // Adding a prize brings a game starter with it, so one call adds two components.
            Assert.Equal(new[] { ComponentType.Default, ComponentType.Prize, ComponentType.GameStarter }, wall.attachedComponents.Select(c => c.ComponentType));
            // A second prize on the same model is refused: AddComponent returns null and the limit
            // popup opens.
            Assert.Null(AddComponent<PrizeComponentCodeUI>(ComponentType.Prize));
            Assert.True(b.componentExceedPupUp.activeSelf);
            UIInput.Click(b.componentExceedPupUp.transform.Find("Close").gameObject);
            Select(other);
            // The land already has a game starter on the wall, so adding one to the other model is
            // refused and it keeps only its Default component.
            Assert.Null(AddComponent<GameStartComponentCodeUI>(ComponentType.GameStarter));
            Assert.True(b.componentExceedPupUp.activeSelf);
            Assert.Single(other.attachedComponents);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void LandProfilesAreListedWithTheirPictureMadeRenamedAndSwitched()
        {
            using var world = new World();
            var player = Play(world, Record("0;0;0;0", 115, "Wall"));
            Enter(player);
            // Publishing on leave makes the picture that the profile row loads next.
            Leave(); // the published land's picture
            var b = Enter(player);
            Click("HUD/Toolbox/Settings Tool");
            var rows = b.settingsObject.GetComponentInChildren<SettingsLandProfile>().sampleLandProfiles;
            Assert.Equal(("Profile ID : 1", "Is Active : True", "Main"), (rows[0].idFiled.text, rows[0].isActiveFiled.text, rows[0].currentLandNameFiled.text));
            World.RunUntil(() => rows[0].landPicLoaded, 2, "the profile's picture");
            Assert.Equal(1600, rows[0].landPic.sprite.texture.width);
            // Row 1 is the row for creating a profile, and the already active profile hides its
            // activate button.
            Assert.True(rows[1].createObject.activeSelf && !rows[0].setActiveButton.gameObject.activeSelf);

            Type(rows[1].newLandNameFiled, "Winter");
            UIInput.Click(rows[1].newLandButton);
            // Creating "Winter" makes it the active profile and reloads the land, so the test
            // waits for two profiles and a full load.
            World.RunUntil(() => Land.landProfilesDatas.Count == 2 && Land.landFullyLoaded, 10, "the new profile");
            Pick("Basic", 1, 0, 0);
            Click("HUD/Toolbox/Settings Tool");
            Assert.Equal(("Main", "Is Active : False", "Winter"), (rows[0].currentLandNameFiled.text, rows[0].isActiveFiled.text, rows[1].currentLandNameFiled.text));
            Type(rows[0].currentLandNameFiled, "Summer");
            UIInput.Click(rows[0].setActiveButton);
            // Activating profile 1 reloads its build, which still holds the single wall.
            World.RunUntil(() => Land.landProfilesDatas.Find(p => p.isActive)?.profileId == "1" && Land.landFullyLoaded, 10, "the switch");
            Assert.Single(Land.BuildedObjects);
            var profiles = world.Server.Profiles("d36");
            Assert.Equal(new[] { "1 Summer True", "2 Winter False" }, profiles.Select(p => p.Profile));
            // Winter's saved build holds two records, counted by their '*' ends, so what was built
            // there was saved before the switch.
            Assert.Equal(2, profiles[1].Saved.Count(c => c == '*'));
            Assert.Equal(0, Engine.ExceptionCount);
        }
    }
}
