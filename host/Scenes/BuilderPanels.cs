// Scene "1-Game", the land builder's panels, in the builder source object HomeBuilder copies for each session: the
// properties panel (PropertiesCode: the model's name and active switch, the material tab with its slots, categories and
// materials, the component tab with the add-component menu, the attached components' panels, their options menu, paste
// and help), the component and material limit popups, the HUD's Properties tab, the hierarchy rows' tools and the land
// profiles in the settings panel; beside it the colour picker (ReferenceManager.colorPickerTemplateUI). Prefabs: the five
// suggestion lists Resources "Misc/<Event|Nft|Tag|Layer|Object> Suggestor" and the Wall model with its material slot.
//
// Component panels, how a ComponentType gets its editing panel (for the files adding component types):
// - BuilderData.componentsConfig (src/Resources/BuilderData.json) has an entry per type: its name in the add menu,
//   isEnable, limitToAttach (per object) and overallLimit (per land), -1 for none; PropertiesCode refuses an add past a
//   limit with Builder.componentExceedPupUp.
// - PropertiesCode.componentsByListTypes holds the add menu's categories; each ComponentSelector there is a type's menu
//   button and names its panel template (componentObject, an inactive child of the panels' content). For each component
//   of the selected model, ReAssignAttachedComponentUiObjects instantiates that template beside it, sets the panel's
//   relatedCodeComponent and calls SetInitialValues.
// - An area registers its types' panels in its own file with a method `static void ComponentPanels<Area>(ComponentPanels
//   panels)` of Scenes (all are found by name when the builder is composed, like the stand-in server's
//   Register<Area>Actions), calling panels.Add<TPanel>(type, category, build) for each type. Add composes the template:
//   TPanel with its ComponentType set (a duplicate takes its type from there), the header (a click opens the config
//   part; the name field with its CanvasGroup and InputFiledFocuser; the ComponentArrow; the options button opening the
//   shared ComponentOptionsMenu), the config part, the menu button and a help entry. build(panel, config) composes what
//   is particular to the type (dropdown options, objects, fields calling other methods); then each public field of
//   TPanel still unset whose type is TMP_InputField, TogglePartComponent, TMP_Dropdown, Slider or ColorPickerBringer gets
//   a row of its own (label, control; the control's parent is the row) calling OnComponentValueChange on change; an
//   input field gets the suggestor its name asks for (event, nft, tag, layer, object), and event fields take letters and
//   digits only. ComponentPanels.Row/Input/Dropdown/Toggle compose the same controls for build.
// - Registered here: Default (every model has one), Activation, Prize and GameStarter (the limits, the Prize's
//   GameStarter) and Light (the colour picker). tests/BuilderTestKit.cs adds a component through this UI and follows it
//   through a play on the land and a save and reload.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using AdvancedColorPicker;
using TMPro;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
    public static partial class Scenes
    {
        static void RegisterBuilderPanelPrefabs()
        {
            foreach (var (kind, type, sample) in new[] { ("Event", typeof(EventSuggestor), "sampleEventObject"), ("Nft", typeof(NftSuggestor), "sampleNftObject"),
                         ("Tag", typeof(TagSuggestor), "sampleTagObject"), ("Layer", typeof(LayerSuggestor), "sampleLayerObject"), ("Object", typeof(ObjectSuggestor), "sampleSuggestObject") })
                Engine.RegisterPrefab("Misc/" + kind + " Suggestor", () =>
                {
                    var list = Compose.Image(kind + " Suggestor", null).gameObject;
                    Compose.Set(list.AddComponent(type), sample, Compose.Button("Suggestion", list.transform, active: false).gameObject);
                    return list;
                });
            Engine.RegisterPrefab("Basic Pack/Prefabs/Buildings/Walls/Wall", () =>
            {
                var wall = new GameObject("Wall");
                wall.Add<MeshFilter>().sharedMesh = Resources.Load<Mesh>("Basic Pack/Meshes/Wall");
                wall.Add<MeshRenderer>().sharedMaterial = Resources.Load<Material>("Basic Pack/Materials/Walls/Plaster");
                return wall;
            });
        }

        /// <summary>The builder's panels (one call in BuildGame, after GameBuilder).</summary>
        static void GameBuilderPanels()
        {
            var r = GameRefs;
            var b = r.homeBuilderSourceObject.GetComponent<Builder>();
            var s = b.transform;
            Compose.Button("Properties Tab", b.hudPanel.transform.Find("Tabs"), "Properties", Object.FindObjectOfType<HomeBuilder>(true).SelectProperties);
            b.componentExceedPupUp = Refusal("Component Limit Popup", s, "This component cannot be added any more: its limit is reached.");
            b.matExceedPupUp = Refusal("Material Limit Popup", s, "You have reached the material limit of your land.");
            r.colorPickerTemplateUI = Compose.Ui("Color Picker", s.parent, active: false);
            UnityEventTools.AddBoolPersistentListener(Compose.Button("Close", r.colorPickerTemplateUI.transform, "Close").onClick, r.colorPickerTemplateUI.SetActive, false);
            Compose.Ui("Picker", r.colorPickerTemplateUI.transform).Add<ColorPicker>().gameObject.Add<TemplateColorPicker>();

            var panel = Compose.Ui("Properties Panel", b.propertiesObject.transform);
            var p = b.propertiesCode = panel.Add<PropertiesCode>(("builder", b));
            b.propertiesPanel = panel;
            var t = panel.transform;
            b.outlineOptionesProperties = new List<GameObject>();
            foreach (var (name, menu) in new[] { ("Materials", 0), ("Components", 1) })
            {
                var tab = Compose.Button(name + " Tab", t, name);
                UnityEventTools.AddIntPersistentListener(tab.onClick, b.ShowPropertiesPanel, menu);
                b.outlineOptionesProperties.Add(Compose.Ui("Outline", tab.transform, active: false));
            }
            p.mainNamingObject = Compose.Ui("Naming", t);
            var n = p.mainNamingObject.transform;
            p.nameTextFiled = Compose.Input("Name", n);
            p.nameTextFiled.interactable = false;
            Compose.Button("Edit Name", n, "Edit", p.StartEditingName);
            p.activeTikObject = Compose.Ui("Tick", Compose.Button("Active", n, "Active", p.ToggleActivation).transform);
            Compose.Button("Hierarchy", n, "Hierarchy", p.GoToHieracheyForSelectedObject);
            BuilderMaterials(b, t);
            BuilderComponents(b, p, t);
            BuilderHierarchyTools(b);
            BuilderProfiles(b);
        }

        /// <summary>The material tab: the model's slots, then for the slot clicked its pack's material categories and
        /// materials, each list made from its inactive sample.</summary>
        static void BuilderMaterials(Builder b, Transform properties)
        {
            MatSelectionSampleUI Sample(string name, Transform parent)
            {
                var button = Compose.Button(name, parent, active: false);
                return button.gameObject.Add<MatSelectionSampleUI>(("selectBtn", button), ("matPic", Compose.Image("Picture", button.transform)));
            }
            b.materialPanel = Compose.Ui("Material Panel", properties, active: false);
            var m = b.materialPanel.transform;
            b.materialPlaceSelectPanel = Compose.Ui("Slots", m);
            b.matPlaceSelectionSampleUI = Sample("Slot", b.materialPlaceSelectPanel.transform);
            b.materialCategoryPanel = Compose.Ui("Categories", m, active: false);
            var category = Compose.Button("Category", b.materialCategoryPanel.transform, active: false);
            b.matCategorySampleUi = category.gameObject.Add<MatCategorySampleUi>(("selectBtn", category), ("_text", Label(category)), ("image", category.GetComponent<Image>()),
                ("onSprite", Resources.Load<Sprite>("Builder/Tab On")), ("offSprite", Resources.Load<Sprite>("Builder/Tab Off")));
            b.materialSelectionPanel = Compose.Ui("Materials", m, active: false);
            b.matSelectionSampleUI = Sample("Material", b.materialSelectionPanel.transform);
        }

        /// <summary>The component tab: add, paste, the panels' scrolled content; the add menu (categories, search, the
        /// types' buttons) with its closing blocker, the options menu and help; then the registered panels.</summary>
        static void BuilderComponents(Builder b, PropertiesCode p, Transform properties)
        {
            b.componentsPanel = Compose.Ui("Components Panel", properties, active: false);
            var c = b.componentsPanel.transform;
            Compose.Button("Add Component", c, "Add Component", p.OpenAddComponentsMenu);
            Compose.Button("Paste Component", c, "Paste", p.DuplicateStoredComponentCode);
            var scroll = Compose.Ui("Scroll", c).Add<ScrollRect>();
            p.contentObject = Compose.Ui("Content", Compose.Ui("Viewport", scroll.transform).transform);
            p.contentObject.Add<VerticalLayoutGroup>();
            scroll.content = p.contentObject.GetComponent<RectTransform>();

            p.BlockerComponentsCloser = Compose.Button("Blocker", properties, "", p.CloseAddComponentsMenu, active: false).gameObject;
            p.addComponentsMainObject = Compose.Ui("Add Menu", properties, active: false);
            var a = p.addComponentsMainObject.transform;
            p.topMenuBar1 = Compose.Text("Title", a, "Add Component").gameObject;
            p.topMenuBar2 = Compose.Ui("Category Bar", a, active: false);
            Compose.Button("Back", p.topMenuBar2.transform, "Back", p.OpenFirstPartComponentsList);
            p.textTopMenuBar2 = Compose.Text("Title", p.topMenuBar2.transform);
            p.searchField = Compose.Input("Search", a);
            var list = Compose.Ui("List", a).transform;
            p.sampleListComponentTypeObject = Compose.Button("Category", list, active: false).gameObject;

            p.helpParentObject = Compose.Ui("Help", properties, active: false);
            UnityEventTools.AddBoolPersistentListener(Compose.Button("Close", p.helpParentObject.transform, "Close").onClick, p.helpParentObject.SetActive, false);
            var options = Compose.Ui("Options Menu", properties, active: false).Add<ComponentOptionsMenu>();
            foreach (var (name, call) in new (string, UnityAction)[] { ("Close", options.Close), ("Help", options.Help), ("Duplicate", options.Duplicate),
                         ("Move Up", options.MoveUp), ("Move Down", options.MoveDown), ("Edit Name", options.EditName), ("Delete", options.Delete) })
                Compose.Button(name, options.transform, name, call);

            var panels = new ComponentPanels(p, list, options);
            foreach (var m in typeof(Scenes).GetMethods(BindingFlags.Static | BindingFlags.NonPublic).Where(m => m.Name.StartsWith("ComponentPanels")).OrderBy(m => m.Name))
                m.Invoke(null, new object[] { panels });
        }

        /// <summary>The hierarchy row's tools: show/hide, rename, its properties, delete.</summary>
        static void BuilderHierarchyTools(Builder b)
        {
            var row = b.hierarcheyObject.GetComponent<HierarcheyCode>().allCreatedObjectHierarcheys[0];
            row.nameTextFiled.interactable = false;
            foreach (var (name, call) in new (string, UnityAction)[] { ("Show", row.ToggleActivation), ("Rename", row.EditName), ("Properties", row.GoToProperties), ("Delete", row.DeleteObject) })
                Compose.Button(name, row.transform, name, call);
        }

        /// <summary>The land's profiles in the settings panel: a row a profile (picture, id, active, name, switch) or
        /// the form making a new one.</summary>
        static void BuilderProfiles(Builder b)
        {
            var list = Compose.Ui("Profiles", b.settingsObject.transform);
            var rows = new List<SampleLandProfile>();
            for (int i = 1; i <= 3; i++)
            {
                var row = Compose.Image("Profile " + i, list.transform).transform;
                var loaded = Compose.Ui("Loaded", row, active: false).transform;
                var create = Compose.Ui("Create", row, active: false).transform;
                var sample = row.gameObject.Add<SampleLandProfile>(("landPic", Compose.Image("Picture", loaded)), ("idFiled", Compose.Text("Id", loaded)),
                    ("isActiveFiled", Compose.Text("Active", loaded)), ("currentLandNameFiled", Compose.Input("Name", loaded)),
                    ("newLandNameFiled", Compose.Input("New Name", create)), ("loadedObject", loaded.gameObject), ("createObject", create.gameObject));
                sample.setActiveButton = Compose.Button("Switch", loaded, "Switch", sample.SwitchToThisProfile);
                sample.newLandButton = Compose.Button("Create", create, "Create", sample.CreateNewLandProfile);
                sample.newLandButton.interactable = false;
                rows.Add(sample);
            }
            list.Add<SettingsLandProfile>(("sampleLandProfiles", rows));
        }

        /// <summary>The panels of the components every builder needs and of those the properties panel's cases use (see the header).</summary>
        static void ComponentPanelsCore(ComponentPanels panels)
        {
            panels.Add<DefaultComponentUI>(ComponentType.Default, null, (ui, part) =>
            {
                foreach (var axis in "xyz")
                {
                    var position = ComponentPanels.Input(part, axis + "PositionField", ui.PositionChangeFromInputField);
                    var arrow = Compose.Button("Arrow", position.transform.parent);
                    Compose.Wire(arrow.onClick, arrow.gameObject.Add<ArrowInputFiledIncreaser>(("inputField", position), ("amountToAdd", 0.1f)).OnClickedThis);
                    var rotation = ComponentPanels.Input(part, axis + "RotationField", null);
                    var limit = rotation.gameObject.Add<InputFiledFocuser>(("minLimit", -360f), ("maxLimit", 360f));
                    UnityEventTools.AddVoidPersistentListener(rotation.onEndEdit, limit.LimitNumbers);
                    UnityEventTools.AddVoidPersistentListener(rotation.onEndEdit, ui.RotateChangeFromInputField);
                    var scale = ComponentPanels.Input(part, axis + "ScaleField", ui.ScaleChangeFromInputField);
                    UnityEventTools.AddVoidPersistentListener(scale.onEndEdit, scale.GetComponent<InputFiledFocuser>().LimitForScale);
                    foreach (var f in new[] { position, rotation, scale }) Compose.Set(ui, f.name, f);
                }
                ui.spaceDropDown = ComponentPanels.Dropdown(part, "spaceDropDown", ui.OnComponentValueChange, "Local", "Global");
                ui.handlePositionDropDown = ComponentPanels.Dropdown(part, "handlePositionDropDown", ui.OnComponentValueChange, "Center", "Mesh", "Custom");
                ui.customPivotObject = Compose.Ui("Custom Pivot", part, active: false);
                foreach (var axis in "xyz")
                    Compose.Set(ui, axis + "CustomPivotField", ComponentPanels.Input(ui.customPivotObject.transform, axis + "CustomPivotField", ui.OnComponentValueChange, onEndEdit: true));
            });
            panels.Add<ActivisionComponentCodeUI>(ComponentType.Activation, "Logic");
            panels.Add<PrizeComponentCodeUI>(ComponentType.Prize, "Game", (ui, part) =>
            {
                ui.notVerified = Compose.Text("Not Verified", part, "Name the game and its event to verify the prize.", active: false).gameObject;
                ui.verifiying = Compose.Text("Verifying", part, "The prize waits for its verification.", active: false).gameObject;
                ui.verified = Compose.Ui("Verified", part, active: false);
                ui.babaText = Compose.Text("Baba", ui.verified.transform);
                ui.xpText = Compose.Text("Xp", ui.verified.transform);
            });
            panels.Add<GameStartComponentCodeUI>(ComponentType.GameStarter, "Game");
            panels.Add<LightComponentCodeUI>(ComponentType.Light, "Light", (ui, part) =>
            {
                ui.lightTypeDp = ComponentPanels.Dropdown(part, "lightTypeDp", ui.OnComponentValueChange, "Point", "Spot");
                foreach (var f in new[] { "posXfiled", "posYfiled", "posZfiled", "rotXfiled", "rotYfiled", "rotZfiled" })
                    Compose.Set(ui, f, ComponentPanels.Input(part, f, ui.OnPLightTransformChange));
                ui.spotAngle = Compose.Slider("spotAngle", ComponentPanels.Row(part, "spotAngle"), 0, 180, 30);
                UnityEventTools.AddVoidPersistentListener(ui.spotAngle.onValueChanged, ui.OnComponentValueChange);
                ui.spotAngle.gameObject.Add<SliderCodeBuilder>(("slider", ui.spotAngle), ("min", 1f), ("max", 179f));
            });
        }
    }

    /// <summary>Composes component panels into the properties panel (see BuilderPanels.cs's header).</summary>
    public sealed class ComponentPanels
    {
        readonly PropertiesCode properties;
        readonly Transform menu;
        readonly ComponentOptionsMenu options;

        internal ComponentPanels(PropertiesCode properties, Transform menu, ComponentOptionsMenu options)
        {
            this.properties = properties;
            this.menu = menu;
            this.options = options;
        }

        /// <summary>The type's panel template with its menu button (category null: listed in no category) and help.</summary>
        public T Add<T>(ComponentType type, string category, Action<T, Transform> build = null) where T : MonoBehaviour, IComponentCodeUI
        {
            var config = Scenes.GameRefs.BuilderData.ReturnComponentConfigByType(type);
            var root = Compose.Ui(type + " Panel", properties.contentObject.transform, active: false);
            var panel = root.AddComponent<T>();
            panel.ComponentType = type;
            var header = Compose.Button("Header", root.transform);
            Compose.Wire(header.onClick, panel.ToggleOpeningConfigPart);
            panel.nameFiled = Compose.Input("Name", header.transform);
            var group = panel.nameFiled.gameObject.AddComponent<CanvasGroup>();
            group.blocksRaycasts = group.interactable = false;
            panel.nameFiled.gameObject.AddComponent<InputFiledFocuser>();
            panel.arrowController = Compose.Ui("Arrow", header.transform).Add<ComponentArrow>(("onArrowObject", Compose.Ui("Open", header.transform, active: false)),
                ("offArrowObject", Compose.Ui("Closed", header.transform)));
            var opener = Compose.Button("Options", header.transform, "...");
            Compose.Wire(opener.onClick, opener.gameObject.Add<OptionsOpenerComponent>(("OptionsMenuObejct", options.gameObject)).OpenOptionsMenu);
            panel.configPartObject = Compose.Ui("Config", root.transform, active: false);
            var part = panel.configPartObject.transform;
            build?.Invoke(panel, part);
            foreach (var f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public).Where(f => f.GetValue(panel) == null))
            {
                Component control = f.FieldType == typeof(TMP_InputField) ? Input(part, f.Name, panel.OnComponentValueChange)
                    : f.FieldType == typeof(TogglePartComponent) ? Toggle(part, f.Name)
                    : f.FieldType == typeof(TMP_Dropdown) ? Dropdown(part, f.Name, panel.OnComponentValueChange)
                    : f.FieldType == typeof(Slider) ? Compose.Slider(f.Name, Row(part, f.Name))
                    : f.FieldType == typeof(ColorPickerBringer) ? Compose.Button(f.Name, Row(part, f.Name)).gameObject.Add<ColorPickerBringer>() : null;
                if (control is Slider slider) UnityEventTools.AddVoidPersistentListener(slider.onValueChanged, panel.OnComponentValueChange);
                if (control is ColorPickerBringer bringer)
                {
                    bringer.colorShowCase = bringer.GetComponent<Image>();
                    Compose.Wire(bringer.GetComponent<Button>().onClick, bringer.BringColorPicker);
                }
                if (control != null) f.SetValue(panel, control);
            }

            var list = properties.componentsByListTypes.Find(l => l.listTypeName == (category ?? ""));
            if (list == null) properties.componentsByListTypes.Add(list = new ComponentsByListType { listTypeName = category ?? "", isHidden = category == null });
            var button = Compose.Button(type.ToString(), menu, config.componentName, active: false);
            var selector = button.gameObject.Add<ComponentSelector>(("componentType", type), ("componentObject", root));
            Compose.Wire(button.onClick, selector.AddNewComponentToSelectedObject);
            list.myComponents.Add(selector);
            properties.helpObjectsList.Add(new HelpObjects { componentType = type, helpObj = Compose.Text(type + " Help", properties.helpParentObject.transform, config.componentName, active: false).gameObject });
            return panel;
        }

        /// <summary>A row of the config part: its label, then the control composed into it.</summary>
        public static Transform Row(Transform part, string name)
        {
            var row = Compose.Ui(name + " Row", part).transform;
            Compose.Text("Label", row, name);
            return row;
        }

        /// <summary>An input field in its row with its InputFiledFocuser (the suggestor its name asks for), calling
        /// onChange when its text changes (or when its edit ends).</summary>
        public static TMP_InputField Input(Transform part, string name, UnityAction onChange, bool onEndEdit = false)
        {
            var field = Compose.Input(name, Row(part, name));
            var focuser = field.gameObject.AddComponent<InputFiledFocuser>();
            var lower = name.ToLowerInvariant();
            if (lower.Contains("event"))
            {
                focuser.shouldLoadEventSuggester = true;
                field.gameObject.AddComponent<InputFieldValidation>();
            }
            else if (lower.Contains("nft")) focuser.shouldLoadNftSuggester = true;
            else if (lower.Contains("tag")) focuser.shouldLoadTagSuggester = true;
            else if (lower.Contains("layer")) focuser.shouldLoadLayerSuggester = true;
            else if (lower.Contains("object")) focuser.shouldLoadObjectSuggester = true;
            if (onChange != null) UnityEventTools.AddVoidPersistentListener(onEndEdit ? field.onEndEdit : field.onValueChanged, onChange);
            return field;
        }

        public static TMP_Dropdown Dropdown(Transform part, string name, UnityAction onChange, params string[] options)
        {
            var dropdown = Compose.Dropdown(name, Row(part, name));
            dropdown.options = options.Select(o => new TMP_Dropdown.OptionData(o)).ToList();
            dropdown.gameObject.Add<LayouBuilderReseter>(("isDropDown", true));
            UnityEventTools.AddVoidPersistentListener(dropdown.onValueChanged, onChange);
            return dropdown;
        }

        /// <summary>A switch (its click flips it and tells the panel it sits in).</summary>
        public static TogglePartComponent Toggle(Transform part, string name)
        {
            var button = Compose.Button(name, Row(part, name));
            var toggle = button.gameObject.Add<TogglePartComponent>(("isOn", true), ("onObject", Compose.Ui("On", button.transform)),
                ("offObject", Compose.Ui("Off", button.transform, active: false)));
            Compose.Wire(button.onClick, toggle.SwitchToggle);
            return toggle;
        }
    }
}
