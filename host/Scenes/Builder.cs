// Scene "1-Game", the land builder's part: the builder source object HomeBuilder copies for each session
// (ReferenceManager.homeBuilderSourceObject: Builder with its toolbox, catalogue and its sample buttons, hierarchy,
// settings, save and exit panels, refusal popups, pack purchase, and the RLD runtime's selection, gizmos and undo stack),
// the builder camera (the main camera, which RTFocusCamera drives while the player is away), the save popup, and the
// pack models the catalogue lists that carry more than a model (music and video players).
using System.Collections.Generic;
using RLD;
using TMPro;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Registers three media prefab factories; for example "Frames/Music Player 2" becomes the
        /// path "Basic Pack/Prefabs/Media/Frames/Music Player 2" and an object named "Music Player
        /// 2", the text after the first slash.
        /// </summary>
        static void RegisterBuilderPrefabs()
        {
            // The deconstructed foreach variables are fresh on each iteration, so each factory
            // lambda keeps its own path and type.
            foreach (var (path, type) in new[] { ("Frames/Music Player", LandNftType.Music), ("Frames/Music Player 2", LandNftType.Music), ("Videos/Video Player", LandNftType.Video) })
                Engine.RegisterPrefab("Basic Pack/Prefabs/Media/" + path, () =>
                {
                    var player = new GameObject(path.Substring(path.IndexOf('/') + 1));
                    player.Add<MeshFilter>();
                    player.Add<MeshRenderer>().sharedMaterial = Resources.Load<Material>("Materials/Player");
                    // The private landNftType field is set per prefab: Music for both music
                    // players, Video for the video player.
                    player.Add<NftShowerOnLandForModel>(("landNftType", type));
                    return player;
                });
        }

        /// <summary>The builder's objects of "1-Game" (one call in BuildGame, after the lands' HomeBuilder).</summary>
        static void GameBuilder()
        {
            var r = GameRefs;
            // Passing true includes inactive objects, so HomeBuilder is found even when its object
            // is disabled; if there is no HomeBuilder, or no object tagged MainCamera, the next
            // line throws.
            var home = Object.FindObjectOfType<HomeBuilder>(true);
            home.camera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
            var rld = Compose.Object("RLD");
            // RTFocusCamera's serialized _targetCamera is set to that same camera, so the focus
            // camera and HomeBuilder drive one camera.
            home.rTFocusCamera = rld.Add<RTFocusCamera>(("_targetCamera", home.camera));
            rld.Add<RTScene>();
            // Unity's bool conversion treats a missing or destroyed object as false, so the water
            // is made only when nothing earlier set it; if there is no active "World",
            // GameObject.Find returns null and the water becomes a scene root.
            if (!r.WaterMeshObject) r.WaterMeshObject = Compose.Object("Water", GameObject.Find("World"));
            if (!r.valueCounterHud) r.valueCounterHud = Compose.Ui("Value Counter", GameHud, active: false).Add<ValueCounterHud>();

            // A separate root canvas holds the save popup and the builder source.
            var canvas = Compose.Canvas("Builder Canvas").transform;
            r.sampleSavePopUpObject = Compose.Ui("Save Popup", canvas, active: false);
            Compose.Text("Text", r.sampleSavePopUpObject.transform, "Saving Land...");
            // The source starts inactive, so the Builder and the children added below do not wake
            // while it remains the source.
            var source = Compose.Ui("Builder", canvas, active: false);
            r.homeBuilderSourceObject = source;
            source.Add<AudioSource>();
            // sounds holds two clips loaded from Resources, in order: Click, then Focus.
            var b = source.Add<Builder>(("builderData", r.BuilderData), ("sounds", new[] { Resources.Load<AudioClip>("Sounds/Click"), Resources.Load<AudioClip>("Sounds/Focus") }));
            var runtime = Compose.Object("RLD Runtime", source);
            // The RLD runtime is a child of the source, so every copy of the source carries its
            // own selection, gizmos and undo stack.
            b.rTObjectSelection = runtime.Add<RTObjectSelection>();
            // Both spellings of the gizmos field receive the same component.
            b.rtObjectSelectionGizmos = b.rTObjectSelectionGizmos = runtime.Add<RTObjectSelectionGizmos>();
            b.rTUndoRedo = runtime.Add<RTUndoRedo>();

            var s = source.transform;
            b.hudPanel = Compose.Ui("HUD", s);
            var hud = b.hudPanel.transform;
            b.vertexUsedText = Compose.Text("Vertex Used", hud);
            b.materialUsedText = Compose.Text("Material Used", hud);
            // Tabs and Exit get their CanvasGroup here; the autosave loop below adds one again and
            // gets these same groups back.
            var tabs = Compose.Ui("Tabs", hud).Add<CanvasGroup>();
            Compose.Button("Models Tab", tabs.transform, "Models", home.SelectModelPack);
            Compose.Button("Hierarchy Tab", tabs.transform, "Hierarchy", home.SelectHierarchey);
            b.propertiesObject = Compose.Ui("Properties", hud, active: false);
            // The toolbox, catalogue and hierarchy must be composed before the autosave list,
            // which reads hud.Find("Toolbox"), modelPackObject and hierarcheyObject.
            BuilderToolbox(b, hud);
            BuilderCatalogue(b, hud);
            BuilderHierarchy(b, hud);

            var exit = Compose.Ui("Exit", hud).Add<CanvasGroup>();
            // The order is Save button, Toolbox, Model Pack, Hierarchy, Tabs, Exit.
            b.autoSaveObjects = new[] { Compose.Button("Save", hud, "Save", b.ManualSave).gameObject, hud.Find("Toolbox").gameObject, b.modelPackObject,
                b.hierarcheyObject, tabs.gameObject, exit.gameObject };
            // The range [1..] skips the Save button at index 0, so each of the other five ends up
            // with exactly one CanvasGroup: Toolbox, Model Pack and Hierarchy get a new one, while
            // Tabs and Exit keep theirs.
            foreach (var go in b.autoSaveObjects[1..]) go.Add<CanvasGroup>();
            Compose.Button("Save And Exit", exit.transform, "Save & Exit", b.ShowSaveAndExitPanel);
            // The save warning's Save button opens the publish panel, whose Publish and Save Only
            // buttons end editing.
            b.savingWarningPanel = Compose.Ui("Save Warning", s, active: false);
            Compose.Button("Save", b.savingWarningPanel.transform, "Save", b.ShowPublishPanel);
            Compose.Button("Exit Without Saving", b.savingWarningPanel.transform, "Exit Without Saving", b.EndEditingLandWithNoSave);
            Compose.Button("Cancel", b.savingWarningPanel.transform, "Cancel", b.CancelExitBuilder);
            b.exitingWarningPanel = Compose.Ui("Publish Warning", s, active: false);
            // AddBoolPersistentListener stores the bool with the call, so the single
            // EndEditingLand method serves both buttons: Publish passes true and Save Only passes
            // false.
            foreach (var (name, publish) in new[] { ("Publish", true), ("Save Only", false) })
                UnityEventTools.AddBoolPersistentListener(Compose.Button(name, b.exitingWarningPanel.transform, name).onClick, b.EndEditingLand, publish);
            Compose.Button("Cancel", b.exitingWarningPanel.transform, "Cancel", b.CancelExitBuilder);
            b.loadLandPanel = Compose.Ui("Loading Land", s, active: false);
            b.saveLandPanel = Compose.Ui("Saving Land", s, active: false);

            // Each limit popup is an inactive Refusal holding a message and a Close button.
            b.veticesExceedPupUp = Refusal("Vertex Limit Popup", s, "You have reached the vertex limit of your land.");
            b.musicPlayerExceedPupUp = Refusal("Music Player Limit Popup", s, "A land can have at most 2 music players.");
            b.musicVideoExceedPupUp = Refusal("Video Player Limit Popup", s, "A land can have only 1 video player.");
            BuilderPurchase(b, s, r.BuilderData);
        }

        /// <summary>The first text of a button or popup (a button's label is its child 0).</summary>
        static TMP_Text Label(Component c) => c.transform.GetChild(0).GetComponent<TMP_Text>();
        /// <summary>
        /// Both overloads read child 0 and throw if the object has no children; in a Refusal popup,
        /// child 0 is its message text, which is created before the Close button.
        /// </summary>
        static TMP_Text Label(GameObject go) => Label(go.transform);

        static GameObject Refusal(string name, Transform parent, string text)
        {
            var popup = Compose.Ui(name, parent, active: false);
            Compose.Text("Text", popup.transform, text);
            // Close is a persistent call to the popup's own SetActive, with false stored as its
            // argument.
            UnityEventTools.AddBoolPersistentListener(Compose.Button("Close", popup.transform, "Close").onClick, popup.SetActive, false);
            return popup;
        }

        /// <summary>The toolbox: undo and redo, the gizmo modes, duplicate, delete, focus, the switches (snap, multi-select,
        /// box scale, extrude duplicate, rotation snap, each showing its state by sprite), full screen, shortcuts, more
        /// info, and the settings panel with the autosave switch.</summary>
        static void BuilderToolbox(Builder b, Transform hud)
        {
            var tools = Compose.Ui("Toolbox", hud).transform;
            // These are thirteen buttons, each named and labelled after its tool; Builder is a
            // UnityEngine.Object, so Wire makes every call persistent.
            foreach (var (name, call) in new (string, UnityAction)[] { ("Undo", b.Undo), ("Redo", b.Redo), ("Move", b.SetMoveGizmo), ("Rotate", b.SetRotateGizmo),
                         ("Scale", b.SetScaleGizmo), ("Duplicate", b.Duplicate), ("Delete", b.Delete), ("Focus", b.Focus), ("Snap", b.ToggleSnapActivation),
                         ("Multi Select", b.ToggleMultiSelectingActivation), ("Shortcuts", b.SetShortcutsActivation), ("More Info", b.MoreInfoActivation),
                         ("Settings Tool", b.OpenSettingsPanel) })
                Compose.Button(name, tools, name, call);
            foreach (var (name, call) in new (string, UnityAction<bool>)[] { ("Box Scale", b.SetBoxScaleRotation), ("Extrude Duplicate", b.SetExtrudeDuplicateMode), ("Rotate Snap", b.SetSnapRotation) })
            {
                var toggle = Compose.Toggle(name, tools);
                // Compose.Toggle adds no Image, and the sprite loop below reads one from each of
                // these toggles.
                toggle.gameObject.Add<Image>();
                // Wire<bool> adds a dynamic persistent listener, so the toggle's new value reaches
                // the setter.
                Compose.Wire(toggle.onValueChanged, call);
            }
            // This loop must run after both loops above, because Find looks the tools up by name;
            // for example ("snapActive", "Snap") sets snapActiveImage to the Snap button's Image
            // and its sprites from "Builder/Snap Off" and "Builder/Snap On", and a field missing
            // from Builder throws MissingFieldException.
            foreach (var (prefix, tool) in new[] { ("rotateSnaping", "Rotate Snap"), ("boxScaling", "Box Scale"), ("extrudeDuplicate", "Extrude Duplicate"), ("snapActive", "Snap"), ("multiSelect", "Multi Select") })
            {
                Compose.Set(b, prefix + "Image", tools.Find(tool).GetComponent<Image>());
                Compose.Set(b, prefix + "OffSpriteDefault", Resources.Load<Sprite>("Builder/" + tool + " Off"));
                Compose.Set(b, prefix + "OnSpritePress", Resources.Load<Sprite>("Builder/" + tool + " On"));
            }

            // hud.parent is the builder source, so the panels below sit beside the HUD rather than
            // inside it.
            var source = hud.parent;
            // The same SetFullScreenActivation is wired twice with a stored bool: true on this
            // button and false on the full screen panel's exit button.
            UnityEventTools.AddBoolPersistentListener(Compose.Button("Full Screen", tools, "Full Screen").onClick, b.SetFullScreenActivation, true);
            b.fullScreenPanel = Compose.Ui("Full Screen Panel", source, active: false);
            UnityEventTools.AddBoolPersistentListener(Compose.Button("Exit Full Screen", b.fullScreenPanel.transform, "Exit Full Screen").onClick, b.SetFullScreenActivation, false);
            b.shortCutsPc = Compose.Ui("Shortcuts PC", source, active: false);
            b.shortCutsMobile = Compose.Ui("Shortcuts Mobile", source, active: false);
            b.moreInfoObject = Compose.Ui("More Info", source, active: false);
            b.settingsObject = Compose.Ui("Settings Panel", source, active: false);
            b.moreToolsObjects.Add(b.settingsObject);
            var autoSave = Compose.Button("Auto Save", b.settingsObject.transform, "Auto Save");
            // AutoSaveOptionCode, like OtherLandsVisibility below, gets On and Off children that
            // are both created active.
            var option = autoSave.gameObject.Add<AutoSaveOptionCode>(("onImage", Compose.Ui("On", autoSave.transform)), ("offImage", Compose.Ui("Off", autoSave.transform)));
            Compose.Wire(autoSave.onClick, option.ToggleIsOn);
            var visibility = Compose.Button("Other Lands", b.settingsObject.transform, "Other Lands");
            var other = visibility.gameObject.Add<OtherLandsVisibility>(("onImage", Compose.Ui("On", visibility.transform)), ("offImage", Compose.Ui("Off", visibility.transform)));
            Compose.Wire(visibility.onClick, other.ToggleIsOn);
            UnityEventTools.AddBoolPersistentListener(Compose.Button("Close", b.settingsObject.transform, "Close").onClick, b.settingsObject.SetActive, false);
        }

        /// <summary>The catalogue: pack titles (with the purchase badge that opens the pack's purchase), then the pack's
        /// categories, types and model buttons, each list made from its inactive sample.</summary>
        static void BuilderCatalogue(Builder b, Transform hud)
        {
            b.modelPackObject = Compose.Ui("Model Pack", hud);
            b.modelPackPanel = Compose.Ui("Pack Panel", b.modelPackObject.transform);
            var panel = b.modelPackPanel.transform;
            b.packSelectionPanel = Compose.Ui("Packs", panel);
            // The pack sample stays inactive and has no label text; its child 0 is still the label
            // Text, so Label(pack) finds it, and the badge created next becomes child 1.
            var pack = Compose.Button("Pack", b.packSelectionPanel.transform, active: false);
            var badge = Compose.Button("Buy Badge", pack.transform, "Buy", active: false);
            // AddObjectPersistentListener stores the badge's GameObject as the call's argument.
            UnityEventTools.AddObjectPersistentListener(badge.onClick, b.ShowPurchasableModelPackPopUp, badge.gameObject);
            b.packSelectionSampleUi = pack.gameObject.Add<PackSelectionSampleUi>(("nameText", Label(pack)), ("selectBtn", pack),
                ("purchasablePackObject", badge.gameObject), ("newPackObject", Compose.Ui("New", pack.transform, active: false)),
                ("updatedPackObject", Compose.Ui("Updated", pack.transform, active: false)));

            b.modelSelectionPanel = Compose.Ui("Models", panel, active: false);
            var m = b.modelSelectionPanel.transform;
            var category = Compose.Button("Category", Compose.Ui("Categories", m).transform, active: false);
            // The category and type samples share the Tab On and Tab Off sprites and use each
            // button's own Image.
            b.modelCategorySampleUi = category.gameObject.Add<ModelCategorySampleUi>(("nameText", Label(category)), ("selectBtn", category),
                ("image", category.GetComponent<Image>()), ("onSprite", Resources.Load<Sprite>("Builder/Tab On")), ("offSprite", Resources.Load<Sprite>("Builder/Tab Off")));
            var type = Compose.Button("Type", Compose.Ui("Types", m).transform, active: false);
            b.modelTypeSampleUi = type.gameObject.Add<ModelTypeSampleUi>(("nameText", Label(type)), ("selectBtn", type),
                ("image", type.GetComponent<Image>()), ("onSprite", Resources.Load<Sprite>("Builder/Tab On")), ("offSprite", Resources.Load<Sprite>("Builder/Tab Off")));
            // The model sample does not assign its child 0 label Text to any field; Preview, child
            // 1, and the Vertices text are assigned instead.
            var model = Compose.Button("Model", Compose.Ui("Model List", m).transform, active: false);
            b.modelSelectionSampleUI = model.gameObject.Add<ModelSelectionSampleUI>(("preview", Compose.Image("Preview", model.transform)),
                ("vertexShowText", Compose.Text("Vertices", model.transform)), ("selectBtn", model));
            b.backToPacksTitleButton = Compose.Button("Back To Packs", panel, "Back", b.GoBackToPackSelection, active: false).gameObject;
        }

        /// <summary>The hierarchy: the search field and one pooled row a model (clicking it selects the model, which
        /// the row then shows).</summary>
        static void BuilderHierarchy(Builder b, Transform hud)
        {
            b.hierarcheyObject = Compose.Ui("Hierarchy", hud, active: false);
            var h = b.hierarcheyObject.transform;
            var search = Compose.Input("Search", h);
            // The single row is an inactive sample; BuilderHierarchyTools later adds its tool
            // buttons and reads it back as allCreatedObjectHierarcheys[0].
            var row = Compose.Button("Row", h, active: false);
            var sample = row.gameObject.Add<SampleObjectHierarchey>(("nameTextFiled", Compose.Input("Name", row.transform)), ("activeTikObject", Compose.Ui("Tick", row.transform)));
            // SampleObjectHierarchey is a UnityEngine.Object, so the row's click becomes a
            // persistent call to its own SelectObject.
            Compose.Wire(row.onClick, sample.SelectObject);
            b.hierarcheyObject.Add<HierarcheyCode>(("searchBartField", search), ("allCreatedObjectHierarcheys", new List<SampleObjectHierarchey> { sample }));
        }

        /// <summary>The pack purchase: the purchaser, its confirmation popup (child of the popup root it opens) and the
        /// wait, success and failure screens.</summary>
        static void BuilderPurchase(Builder b, Transform s, BuilderData data)
        {
            // The purchaser's object is active, unlike its three screens; the failure screen is a
            // Refusal with empty text.
            var purchaser = Compose.Object("Asset Purchaser", s).Add<BuilderAssetPurchaser>(("builderData", data),
                ("waitPlsScreenObject", Compose.Ui("Purchase Wait", s, active: false)), ("sucessPurchaseObject", Refusal("Purchase Success", s, "The pack is yours.")),
                ("failedPurchaseObject", Refusal("Purchase Failed", s, "")));
            // Label takes the failure popup's child 0, its empty Text, as failedPurchaseText.
            purchaser.failedPurchaseText = Label(purchaser.failedPurchaseObject);
            // The root "Purchase Popup" is inactive while the Panel inside it stays active, so
            // activating the root shows the panel.
            var panel = Compose.Ui("Panel", Compose.Ui("Purchase Popup", s, active: false).transform).transform;
            // Names such as builderuilderAssetPurchaser must match PurchaseLandPopUpUI's fields
            // exactly, because Compose.Set throws otherwise.
            var popup = panel.gameObject.Add<PurchaseLandPopUpUI>(("builderuilderAssetPurchaser", purchaser), ("titleText", Compose.Text("Title", panel)),
                ("descText", Compose.Text("Description", panel)), ("packBuyExtraText", Compose.Ui("Pack Extra", panel)),
                ("buyVertexObjectText", Compose.Ui("Vertex Extra", panel, active: false)), ("vertexObjectText", Compose.Text("Vertices", panel)),
                ("matCountObjectText", Compose.Text("Materials", panel)));
            Compose.Button("Confirm", panel, "Buy", popup.ConfirmPurchase);
            Compose.Button("Cancel", panel, "Cancel", popup.ExitPurchase);
            // The purchaser and the popup point at each other, and the builder reaches the
            // purchaser through assetPurchaser.
            purchaser.purchaseLandPopUpUi = popup;
            b.assetPurchaser = purchaser;
        }
    }
}
