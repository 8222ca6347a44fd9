using System.Collections.Generic;
using System.Linq;
using StarterAssets;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The land builder's steps shared by its tests, all through the game's UI on the account's own land d36: sign in
    /// holding it, enter the builder with Ctrl+click, place a model, select it in the hierarchy, add a component through
    /// the properties panel's add menu (see host/Scenes/BuilderPanels.cs), type into fields, leave the builder saving,
    /// walk onto the land and raise an event there. A component test: Play, Enter, Pick, Select, AddComponent and edit
    /// its panel, Leave, WalkOn, Raise and see the result (Listen hears the events the land hands on); then Enter again
    /// (the build reloads from the stand-in) and find the component on Land.BuildedObjects.
    /// </summary>
    public static class BuilderKit
    {
        /// <summary>Signs in holding land d36 (with the saved build) and returns the local player once the overlay ended.</summary>
        public static PlayerMovments Play(World world, string saved = null)
        {
            if (saved != null) world.Server.SaveBuild("d36", saved);
            var player = world.StartSession(tutorialPassed: true, beforeSignIn: () => world.Server.GiveLand(World.Email, "d36", "Lakeside", "3601"));
            World.RunUntil(() => Loadinger.Instance == null, 10, "the loading overlay to end");
            return player;
        }

        /// <summary>Ctrl+click on the land from its edge, looking north onto it; returns the builder once it has loaded the land.</summary>
        public static Builder Enter(PlayerMovments player)
        {
            // The land takes a new load only a second after its last one, so the builder then loads the saved build.
            World.RunUntil(() => Time.time - LandD36.lastTimeCreateLandOrderRecived > 1, 2, "a second since the land's last load");
            player.transform.SetPositionAndRotation(new Vector3(120, 0, -3), Quaternion.identity);
            player._cinemachineTargetYaw = 0; // the view north, onto the land (a teleport may have turned it)
            Engine.RunFor(0.3f);
            // The land drops a load asked within a second of its last one (the one Leave waits for).
            World.RunUntil(() => Time.time - LandD36.lastTimeCreateLandOrderRecived >= 1f, 2, "a second since the land's last load");
            Input.PressKey(KeyCode.LeftControl);
            Input.PressKey(KeyCode.Mouse0);
            World.RunUntil(() => Builder.Instance != null && Builder.Instance.packSelectionCreatedUis.Count > 0 && Land.landFullyLoaded, 5, "the builder to load the land");
            Input.ReleaseKey(KeyCode.Mouse0);
            Input.ReleaseKey(KeyCode.LeftControl);
            return Builder.Instance;
        }

        /// <summary>Clicks the builder's control at the path under the builder.</summary>
        public static void Click(string path) => Assert.True(UIInput.Click(Builder.Instance.transform.Find(path).gameObject), path);

        /// <summary>Opens the pack, the category and the type, and clicks the model's button.</summary>
        public static void Pick(string pack, int category, int type, int model)
        {
            var b = Builder.Instance;
            if (!b.modelPackObject.activeSelf) Click("HUD/Tabs/Models Tab");
            if (b.modelSelectionPanel.activeSelf) Click("HUD/Model Pack/Pack Panel/Back To Packs");
            UIInput.Click(b.packSelectionCreatedUis.Single(p => p.nameText.text == pack).selectBtn);
            UIInput.Click(b.modelCategoryCreatedUis[category].selectBtn);
            UIInput.Click(b.modelTypeCreatedUis[type].selectBtn);
            UIInput.Click(b.modelSelectionCreatedUis[model].selectBtn);
        }

        /// <summary>The land being built.</summary>
        public static LandCode Land => HomeBuilder.Instance.currentBuildingLand;

        /// <summary>Land d36 (also while nobody builds it).</summary>
        public static LandCode LandD36 => MeshCreator.Instance.ReturnLandByLandId("d36").landObject.GetComponent<LandCode>();

        /// <summary>Selects the model alone by clicking its row in the hierarchy.</summary>
        public static SampleObjectHierarchey Select(BuilderCreatedModel model)
        {
            Click("HUD/Tabs/Hierarchy Tab");
            var row = HierarcheyCode.Instance.allCreatedObjectHierarcheys.Single(r => r.isBeingUsed && r.relatedBcm == model);
            Assert.True(UIInput.Click(row.gameObject));
            return row;
        }

        /// <summary>Opens the selected model's components in the properties panel.</summary>
        public static PropertiesCode Properties()
        {
            Click("HUD/Tabs/Properties Tab");
            Click("HUD/Properties/Properties Panel/Components Tab");
            return PropertiesCode.Instance;
        }

        /// <summary>Adds a component of the type to the selected model through the add menu (its category, its button)
        /// and returns the type's last panel with its config part opened; null when the add was refused.</summary>
        public static T AddComponent<T>(ComponentType type) where T : Component, IComponentCodeUI
        {
            var p = Properties();
            int count = p.SelectedObejct().attachedComponents.Count;
            Click("HUD/Properties/Properties Panel/Components Panel/Add Component");
            var category = p.componentsByListTypes.Single(l => l.myComponents.Any(s => s.componentType == type)).listTypeName;
            Assert.True(UIInput.Click(p.firstPartCreatedListComponents.Single(o => o.GetComponentInChildren<TMP_Text>().text == category)));
            Assert.True(UIInput.Click(p.ReturnComponentByTypeFromListOfComponents(type).gameObject));
            Engine.Step();
            if (p.SelectedObejct().attachedComponents.Count == count) return null;
            var panel = Panels<T>(type).Last();
            Open(panel);
            return panel;
        }

        /// <summary>Opens (or closes) the panel's config part with a click on its header.</summary>
        public static void Open(Component panel)
        {
            Assert.True(UIInput.Click(panel.transform.Find("Header").gameObject));
            Engine.Step();
        }

        /// <summary>The properties panel's shown panels of the type, in order.</summary>
        public static T[] Panels<T>(ComponentType type) where T : IComponentCodeUI =>
            PropertiesCode.Instance.createdComponentUiObjects.Where(o => o).Select(o => o.GetComponent<IComponentCodeUI>()).Where(u => u.ComponentType == type).Cast<T>().ToArray();

        /// <summary>Clicks the panel's options button, then the option of the menu it opens (Close, Help, Duplicate, Move Up,
        /// Move Down, Edit Name, Delete).</summary>
        public static void Option(Component panel, string option)
        {
            Assert.True(UIInput.Click(panel.transform.Find("Header/Options").gameObject));
            Engine.Step();
            Assert.True(UIInput.Click(PropertiesCode.Instance.GetComponentsInChildren<ComponentOptionsMenu>().Last().transform.Find(option).gameObject));
            Engine.Step();
        }

        /// <summary>Focuses the field, then clicks the suggestion with that text its suggestor lists (in the field's config
        /// part).</summary>
        public static void Suggest(TMP_InputField field, string suggestion)
        {
            UIInput.Select(field.gameObject);
            Engine.RunFor(0.1f);
            Assert.True(UIInput.Click(field.transform.parent.parent.GetComponentsInChildren<UnityEngine.UI.Button>()
                .Single(o => o.name == "Suggestion(Clone)" && o.GetComponentInChildren<TMP_Text>().text == suggestion)));
        }

        /// <summary>Types the text into the field and ends the edit.</summary>
        public static void Type(TMP_InputField field, string text)
        {
            Assert.True(UIInput.Type(field, text));
            UIInput.Deselect();
        }

        /// <summary>Save &amp; Exit, saving (and publishing, or not); returns once the player is back in the world.</summary>
        public static void Leave(bool publish = true)
        {
            Click("HUD/Exit/Save And Exit");
            Click("Save Warning/Save");
            Click(publish ? "Publish Warning/Publish" : "Publish Warning/Save Only");
            World.RunUntil(() => Builder.Instance == null, 10, "the save and the exit");
            World.RunUntil(() => LandD36.landFullyLoaded, 5, "the land to load its build");
        }

        /// <summary>Puts the player on land d36; returns once the land knows the player is in.</summary>
        public static void WalkOn(PlayerMovments player)
        {
            player.transform.SetPositionAndRotation(new Vector3(125, 0, 15), Quaternion.identity);
            World.RunUntil(() => ReferenceManager.Instance.mainPlayerEnteredLand == LandD36, 2, "the player on the land");
        }

        /// <summary>Walks the player off land d36 (back where Enter starts); returns once the land knows the player left. A
        /// player that Leave put on the land's corner walks off, then WalkOn, for the land's components to see it enter.</summary>
        public static void WalkOff(PlayerMovments player)
        {
            player.transform.SetPositionAndRotation(new Vector3(120, 0, -3), Quaternion.identity);
            World.RunUntil(() => !LandD36.mainPlayerEnteredLand, 2, "the player off the land");
        }

        /// <summary>Raises the event on land d36 and gives its components a moment to handle it.</summary>
        public static void Raise(string id, string value = "")
        {
            LandD36.AddNewEventToList(new EventComponent { id = id, value = value });
            Engine.RunFor(0.1f);
        }

        /// <summary>The ids of the events land d36 hands to its components from now on, in order (a listener on its
        /// first model; call it after Leave).</summary>
        public static List<string> Listen()
        {
            var model = LandD36.BuildedObjects[0];
            var log = model.gameObject.AddComponent<EventLog>();
            model.attachedComponents.Add(log);
            return log.Ids;
        }

        sealed class EventLog : MonoBehaviour, IComponentCode
        {
            public readonly List<string> Ids = new List<string>();
            public string customName { get; set; }
            public string orderName { get; set; }
            public string id { get; set; }
            public ComponentType ComponentType { get; set; } = ComponentType.GameEnd; // a type no builder component has
            public LandCode landCode { get; set; }
            public void HandleEvent(EventComponent e) => Ids.Add(e.id);
            public void Start() { }
            public string ReturnValuesStringToSaveData() => "";
            public void LoadValuesFromStringData(string[] data) { }
            public List<EventComponent> MyEvents() => new List<EventComponent>();
            public void OnDestroy() { }
            public void OnPlayerEnterTheLand() { }
            public void SetInitialValuesForObject() { }
            public void LoadObjectBackToInitialValues() { }
            public void ApplyDuplication(IComponentCode source) { }
        }
    }
}
