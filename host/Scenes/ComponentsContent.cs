// Scene "1-Game", the builder's content components: planar and 3D text, bubble dialogue, HUD templates, NPC mesh, rig
// animation and dialogue, glTF import. Their panels (ComponentPanelsContent, see BuilderPanels.cs); the prefabs their
// code loads by path: Resources "HomeBuilder/Planar Text", "HomeBuilder/3D Text Object" (ten letter slots) with
// BuilderData's 3D fonts "HomeBuilder/Fonts/3D/<name>" (letter models "Curve", "Curve.001" ... "Curve.044" as
// FontEngine3D finds them), the dialogue graph editor "HomeBuilder/Graph"; and the game's parts they reach (GameContent):
// ReferenceManager's template HUD (an overlay per GameConfig template name), NPC conversation HUD and the NPCs' base
// animator controller (its "Idle" state plays the clip "Idle 2" that the rig's override replaces), HomeBuilder's avatar
// mesh and 3D text material.
using System.Collections.Generic;
using System.Linq;
using Lovatto.Countdown;
using MeadowGames.UINodeConnect4;
using Michsky.UI.MTP;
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
        static void RegisterContentPrefabs()
        {
            Engine.RegisterPrefab("HomeBuilder/Planar Text", () => new GameObject("Planar Text").Add<TextMeshPro>().gameObject);
            Engine.RegisterPrefab("HomeBuilder/3D Text Object", () =>
            {
                // The tuples are field name and value pairs set on the new FontEngine3D, so the
                // root starts with an empty _text and _customColor set to true.
                var text = new GameObject("3D Text Object").Add<FontEngine3D>(("_text", ""), ("_customColor", true));
                // The prefab has exactly ten letter slots, Char 0 to Char 9, each with a Chars3D
                // whose _charNo is its index. They are spaced 0.025 apart along local X, so slot 3
                // sits at x = 0.075 and slot 9 at x = 0.225.
                for (int i = 0; i < 10; i++)
                    Compose.Object("Char " + i, text.transform).Add<Chars3D>(("_charNo", i)).transform.localPosition = new Vector3(i * 0.025f, 0, 0);
                return text.gameObject;
            });
            // Both 3D fonts get the same build; only the root name and the mesh names differ.
            foreach (var font in new[] { "Block", "Round" })
                Engine.RegisterPrefab("HomeBuilder/Fonts/3D/" + font, () =>
                {
                    // C# gives each foreach iteration its own variable, so the Block and Round
                    // factories each keep their own font name even though they run later.
                    var root = new GameObject(font);
                    // There are 45 letters, indices 0 to 44, matching the names from "Curve" to
                    // "Curve.044".
                    for (int i = 0; i < 45; i++)
                    {
                        // Index 0 gets the bare name. The other indices get a three-digit suffix,
                        // so i = 7 gives "Curve.007" and i = 44 gives "Curve.044".
                        var letter = Compose.Object(i == 0 ? "Curve" : "Curve." + i.ToString("D3"), root.transform);
                        letter.transform.localScale = Vector3.one * 0.02f;
                        // Each letter gets its own new, empty Mesh named after the font and the
                        // letter, for example "Round Curve.012". No mesh is shared between letters
                        // or fonts.
                        letter.Add<MeshFilter>().sharedMesh = new Mesh { name = font + " " + letter.name };
                        letter.Add<MeshRenderer>();
                    }
                    return root;
                });
            // The graph prefab's factory is the GraphEditor method itself.
            Engine.RegisterPrefab("HomeBuilder/Graph", GraphEditor);
        }

        /// <summary>The game's parts the content components reach (one call in BuildGame, after the builder).</summary>
        static void GameContent()
        {
            var r = GameRefs;
            // Passing true lets the search also find a HomeBuilder whose object is inactive. A
            // HomeBuilder must exist, because the next line dereferences the result.
            var home = Object.FindObjectOfType<HomeBuilder>(true);
            home.avatarMesh = Resources.Load<Mesh>("HomeBuilder/Avatar Mesh");
            home.textFontDefaultMat = Resources.Load<Material>("HomeBuilder/Text 3D");
            // The Npc controller holds one state, "Idle", with a new, empty clip named "Idle 2".
            // Both names are kept as the header describes, so the rig's override can find that
            // clip.
            r.animatorController = new RuntimeAnimatorController { name = "Npc" }.AddState("Idle", new AnimationClip { name = "Idle 2" });

            r.templateHudManager = Compose.Ui("Templates", GameHud).Add<TemplateHudManager>();
            // One overlay is built for every template name across all builder configs, in config
            // order. Names repeated across configs are not merged, and an empty config list gives
            // no overlays.
            foreach (var name in r.GameConfig.templateBuilderConfigs.SelectMany(c => c.templateDetails).Select(d => d.templateName))
                r.templateHudManager.templateTextUiObjects.Add(TemplateOverlay(name, r.templateHudManager.transform));

            // The conversation HUD starts inactive. Its text, portrait and option parts are
            // created as its children.
            var hud = r.npcConversationHud = Compose.Ui("Npc Conversation", GameHud, active: false).Add<NpcConversationHud>();
            hud.descriptionText = Compose.Text("Description", hud.transform);
            hud.avatarImage = Compose.Image("Portrait", hud.transform);
            hud.nameText = Compose.Text("Name", hud.transform);
            hud.mainText = Compose.Text("Text", hud.transform);
            // Three option buttons, Option 0 to Option 2, start inactive and are stored in
            // optionsObjects in that order.
            for (int i = 0; i < 3; i++) hud.optionsObjects.Add(Compose.Button("Option " + i, hud.transform, active: false).gameObject);
        }

        /// <summary>A template's overlay (inactive; TemplateHudManager plays copies): Eclipse's circle, a countdown's
        /// number, a title's three images and two texts (StyleManager), Appear From Top's text with its in and out clips.</summary>
        static GameObject TemplateOverlay(string name, Transform parent)
        {
            var overlay = Compose.Ui(name, parent, active: false);
            var t = overlay.transform;
            // All four arrays start empty, so every branch leaves the player with non-null arrays.
            // Only the Eclipse and fallback branches fill any of them; Countdown and Title keep
            // all four empty.
            var player = overlay.Add<TemplatePlayer>(("objects", new GameObject[0]), ("animationClips", new AnimationClip[0]), ("texts", new TMP_Text[0]),
                ("images", new Image[0]));
            // The kinds are tested in order: the exact name Eclipse, then the prefixes Countdown
            // and Title. Any other name, such as "Countdown 10" versus "Fade", takes the last
            // branch if it matches none of these. TemplateForm uses the same classification, so
            // forms and overlays agree.
            if (name == "Eclipse") player.images = new[] { Compose.Image("Circle", t) };
            else if (name.StartsWith("Countdown")) overlay.Add<bl_Countdown>(("countText", Compose.Text("Count", t)));
            else if (name.StartsWith("Title"))
                overlay.Add<StyleManager>(("animator", overlay.Add<Animator>()),
                    ("imageItems", Enumerable.Range(0, 3).Select(i => new ImageItem { imageObject = Compose.Image("Image " + i, t) }).ToList()),
                    ("textItems", Enumerable.Range(0, 2).Select(i => new TextItem { textObject = Compose.Text("Text " + i, t) }).ToList()));
            else
            {
                // The fallback, Appear From Top, has a single text that the player reads from its
                // texts slot.
                player.texts = new TMP_Text[] { Compose.Text("Text", t) };
                player.animationClips = new[] { new AnimationClip { name = "Appear In" }, new AnimationClip { name = "Appear Out" } };
                // The Animation component gets the same two clips the player holds. Turning off
                // playAutomatically keeps the overlay from playing its in clip on its own when
                // activated.
                overlay.Add<Animation>(("m_Animations", player.animationClips)).playAutomatically = false;
            }
            return overlay;
        }

        /// <summary>The graph editor: its description, the four node samples, the add buttons and Save. A node links to
        /// another with a click on its Out port, then on the other's In port.</summary>
        static GameObject GraphEditor()
        {
            // The editor lives on its own canvas, with the GraphManager on the canvas object.
            var graph = Compose.Canvas("Graph").gameObject.Add<GraphManager>();
            var t = graph.transform;
            graph.descriptionText = Compose.Text("Description", t);
            var nodes = Compose.Ui("Nodes", t).transform;
            // This local function builds one inactive sample node of the given type under "Nodes".
            GraphNode Node(NodeTypeGraph type, params string[] events)
            {
                var node = Compose.Ui(type + " Node", nodes, active: false).Add<GraphNode>(("nodeTypeGraph", type));
                // Begin nodes get no In port and End nodes no Out port. Each port is a persistent
                // listener whose argument is this node, so a copy of the sample calls LinkTo or
                // LinkFrom with the copy itself.
                if (type != NodeTypeGraph.Begin) UnityEventTools.AddObjectPersistentListener(Compose.Button("In", node.transform, "In").onClick, graph.LinkTo, node);
                if (type != NodeTypeGraph.End) UnityEventTools.AddObjectPersistentListener(Compose.Button("Out", node.transform, "Out").onClick, graph.LinkFrom, node);
                // Only Question and Choice nodes have a text field.
                if (type == NodeTypeGraph.Question || type == NodeTypeGraph.Choice) node.descriptionFiled = Compose.Input("Text", node.transform);
                // One event input is made per name passed in, kept in that order; Begin and End
                // pass none.
                node.eventFiles = events.Select(e => Compose.Input(e, node.transform)).ToList();
                return node;
            }
            graph.beginNodeSample = Node(NodeTypeGraph.Begin);
            graph.endNodeSample = Node(NodeTypeGraph.End);
            graph.questionNodeSample = Node(NodeTypeGraph.Question, "Show Event", "Leave Event");
            var choice = graph.choiceNodeSample = Node(NodeTypeGraph.Choice, "Select Event");
            // Only the Choice sample gets the enable and disable event fields and the On toggle.
            choice.enableEventFiled = Compose.Input("Enable Event", choice.transform);
            choice.disableEventFiled = Compose.Input("Disable Event", choice.transform);
            choice.isOnToggle = ComponentPanels.Toggle(choice.transform, "On");
            // Add buttons exist for Question, Choice and End only. The enum is cast to int for the
            // persistent int listener, so AddNode receives (int)NodeTypeGraph.Choice for the
            // Choice button.
            foreach (var type in new[] { NodeTypeGraph.Question, NodeTypeGraph.Choice, NodeTypeGraph.End })
                UnityEventTools.AddIntPersistentListener(Compose.Button("Add " + type, t, "Add " + type).onClick, graph.AddNode, (int)type);
            Compose.Button("Save", t, "Save", graph.SaveAndCloseGraph);
            return graph.gameObject;
        }

        /// <summary>A colour swatch in its row: a click brings the colour picker for the panel above it.</summary>
        static ColorPickerBringer Swatch(Transform part, string name)
        {
            // Each swatch sits in its own row labelled with the given name.
            var button = Compose.Button(name, ComponentPanels.Row(part, name));
            // The showcase is the button's own Image, so the button itself shows the current
            // colour.
            var swatch = button.gameObject.Add<ColorPickerBringer>(("colorShowCase", button.GetComponent<Image>()));
            Compose.Wire(button.onClick, swatch.BringColorPicker);
            return swatch;
        }

        /// <summary>A button in the part calling the panel's method with the row (a template row's copy calls with itself).</summary>
        static void RowButton<T>(Transform row, string name, UnityAction<T> call, T argument) where T : Object =>
            UnityEventTools.AddObjectPersistentListener(Compose.Button(name, row, name).onClick, call, argument);

        /// <summary>
        /// This builds one input per vector and axis, named vector + axis + "filed", and assigns it
        /// to the UI field of that exact name. For example, "pos" and "rot" give the six fields
        /// posXfiled to rotZfiled, and adding "scale" makes nine. The UI class's field names must
        /// match this spelling.
        /// </summary>
        static void TransformFields(Transform part, Object ui, UnityAction onChange, params string[] vectors)
        {
            foreach (var vector in vectors)
                foreach (var axis in "XYZ")
                    Compose.Set(ui, vector + axis + "filed", ComponentPanels.Input(part, vector + axis + "filed", onChange));
        }

        /// <summary>The panels of the content components (see BuilderPanels.cs's header).</summary>
        static void ComponentPanelsContent(ComponentPanels panels)
        {
            var data = GameRefs.BuilderData;
            panels.Add<PlanarTextComponentCodeUI>(ComponentType.TextPlanar, "Text", (ui, part) =>
            {
                // The options are the planar font names in list order, so a dropdown index matches
                // the list index.
                ui.font = ComponentPanels.Dropdown(part, "font", ui.OnComponentValueChange, data.palanarFonts.Select(f => f.name).ToArray());
                ui.alignment = ComponentPanels.Dropdown(part, "alignment", ui.OnComponentValueChange, "Center", "Left", "Right");
                TransformFields(part, ui, ui.OnTransformChange, "pos", "rot");
            });
            panels.Add<Text3DComponentCodeUI>(ComponentType.Text3D, "Text", (ui, part) =>
            {
                // The font style options are the names of BuilderData's 3D font objects, in their
                // list order.
                ui.fontStyle = ComponentPanels.Dropdown(part, "fontStyle", ui.OnComponentValueChange, data.font3dObjects.Select(f => f.name).ToArray());
                TransformFields(part, ui, ui.OnTransformChange, "pos", "rot", "scale");
            });
            panels.Add<BubbleDialougeComponentCodeUI>(ComponentType.BubbleDialogue, "Text", (ui, part) =>
            {
                // The lowercase axis letters give the field names xPositionField, yPositionField
                // and zPositionField.
                foreach (var axis in "xyz")
                    Compose.Set(ui, axis + "PositionField", ComponentPanels.Input(part, axis + "PositionField", ui.PositionChangeFromInputField));
                // The component keeps only each swatch's Image, which is the showcase that
                // displays the colour.
                ui.backColorImage = Swatch(part, "Back Color").colorShowCase;
                ui.textColorImage = Swatch(part, "Text Color").colorShowCase;
                ui.outlineColorImage = Swatch(part, "Outline Color").colorShowCase;
                Compose.Button("Preview", part, "Preview", ui.Preview);
            });
            panels.Add<TemplateTextComponentUI>(ComponentType.Templates, "Text", (ui, part) =>
            {
                // The Preview button's own Image serves as the template preview image.
                ui.previewImage = Compose.Button("Preview", part, "Preview", ui.PreviewTemplate).GetComponent<Image>();
                // This enumerates the same template names in the same order as GameContent does,
                // so each form lines up with its overlay.
                foreach (var name in GameRefs.GameConfig.templateBuilderConfigs.SelectMany(c => c.templateDetails).Select(d => d.templateName))
                    ui.templateTextUiObjects.Add(TemplateForm(ui, part, name));
            });
            panels.Add<NpcMeshComponentCodeUI>(ComponentType.Npc_Mesh, "Npc", (ui, part) =>
            {
                ui.avatarLinkDescriptions = Compose.Text("Link Description", part);
                // nameof yields "avatarLinkField", which becomes the input's label.
                ui.avatarLinkField = ComponentPanels.Input(part, nameof(ui.avatarLinkField), ui.OnComponentValueChange);
                // Sample avatars: a row's button puts its link in the link field.
                foreach (var (name, id) in new[] { ("Sample Avatar 1", "64f1a2b3c4d5e6f708192a3b"), ("Sample Avatar 2", "650b1c2d3e4f5a6b7c8d9e0f") })
                {
                    // Each sample avatar is a button. Clicking it calls Assign on a component that
                    // holds that row's .glb link, built from its id, and the panel's link field.
                    var row = Compose.Button(name, part, name);
                    Compose.Wire(row.onClick, row.gameObject.Add<SampleReadyPlayerMeNpcMeshLink>(("myLink", "https://models.readyplayer.me/" + id + ".glb"), ("field", ui.avatarLinkField)).Assign);
                }
            });
            panels.Add<NpcRigAnimationComponentCodeUI>(ComponentType.Npc_RigAnimation, "Npc", (ui, part) =>
            {
                // This row is an inactive template inside the panel. Its Preview and Delete
                // buttons pass the row, so each copy passes itself.
                var row = ui.sampleRigAnimationPartComponent = Compose.Ui("Animation", part, active: false).Add<SampleRigAnimationPartComponent>();
                var r = row.transform;
                row.animToPlayCategory = ComponentPanels.Dropdown(r, "Category", ui.OnComponentValueChange);
                row.animToPlaySelect = ComponentPanels.Dropdown(r, "Clip", ui.OnComponentValueChange);
                row.eventToStartPlayingFiled = ComponentPanels.Input(r, "Event To Play", ui.OnComponentValueChange);
                row.eventOnFinishedPlayingFiled = ComponentPanels.Input(r, "Event On End", ui.OnComponentValueChange);
                row.isLoopPlayingToggle = ComponentPanels.Toggle(r, "Loop");
                row.resetToDefaultOnEndToggle = ComponentPanels.Toggle(r, "Reset At End");
                // Both toggles start switched off.
                row.isLoopPlayingToggle.SetOff();
                row.resetToDefaultOnEndToggle.SetOff();
                RowButton(r, "Preview", ui.PreviewAnimation, row);
                RowButton(r, "Delete", ui.DeleteAnAnimationEvent, row);
                // The Add Animation button sits in the part, outside the row template, so copies
                // of the row don't duplicate it.
                Compose.Button("Add Animation", part, "Add Animation", ui.AddNewAnimationEvent);
            });
            panels.Add<NpcDialogueSystemComponentCodeUI>(ComponentType.Npc_DialogueSystem, "Npc", (ui, part) =>
            {
                // This is built the same way as the rig-animation row: an inactive conversation
                // template whose buttons pass the row.
                var row = ui.sampleConversationPartComponent = Compose.Ui("Conversation", part, active: false).Add<SampleConversationPartComponent>();
                var r = row.transform;
                row.describtionFiled = ComponentPanels.Input(r, "Description", ui.OnComponentValueChange);
                row.eventToActivateField = ComponentPanels.Input(r, "Event To Activate", ui.OnComponentValueChange);
                row.trashCan = Compose.Image("Trash", r);
                // Open Graph and Delete receive the row, so each copy acts on its own
                // conversation.
                RowButton(r, "Open Graph", ui.OpenGraph, row);
                RowButton(r, "Delete", ui.DeleteConversation, row);
                Compose.Button("Add Conversation", part, "Add Conversation", ui.AddNewConversation);
            });
            // The glTF importer's panel only gets a link description text.
            panels.Add<GlbImporterComponentCodeUI>(ComponentType.GlbImporter, "Model", (ui, part) => ui.modelLinkDescriptions = Compose.Text("Link Description", part));
        }

        /// <summary>A template's form (inactive; the panel shows a copy of the selected one): its fields in the slot
        /// order its TemplatePlayer reads, with their defaults, then its start, progress and finish events.</summary>
        static GameObject TemplateForm(TemplateTextComponentUI ui, Transform part, string name)
        {
            var form = Compose.Ui(name, part, active: false);
            var f = form.transform;
            // myTemplateName ties the form to the overlay of the same template name.
            var refs = form.Add<TemplateOnUiRefs>(("myTemplateName", name));
            // This local helper builds an input wired to OnComponentValueChange and gives it a
            // default text.
            TMP_InputField Field(string label, string text)
            {
                var field = ComponentPanels.Input(f, label, ui.OnComponentValueChange);
                field.text = text;
                return field;
            }
            // The fallback kind, appear, is whatever is not Eclipse, Countdown or Title, matching
            // TemplateOverlay's branches.
            bool eclipse = name == "Eclipse", countdown = name.StartsWith("Countdown"), title = name.StartsWith("Title"), appear = !eclipse && !countdown && !title;
            // Title gets two text inputs and the fallback kind gets one. Eclipse and Countdown
            // leave textInputs unassigned.
            if (title) refs.textInputs = new List<TMP_InputField> { Field("Title", "Title"), Field("Subtitle", "Subtitle") };
            if (appear) refs.textInputs = new List<TMP_InputField> { Field("Text", "Text") };
            // Each kind's float inputs follow the slot order its player reads. For example, a
            // Countdown form starts at 3 seconds, 0 minutes, a tick of 1 and a size of 1.
            var floats = eclipse ? new[] { ("Speed", "1"), ("Duration", "1") }
                : countdown ? new[] { ("Seconds", "3"), ("Minutes", "0"), ("Tick", "1"), ("Size", "1") }
                : title ? new[] { ("Speed", "1"), ("Duration", "2"), ("Size", "1"), ("X", "0"), ("Y", "0") }
                : new[] { ("Speed", "1"), ("Size", "36"), ("X", "0"), ("Y", "0"), ("Duration", "2") };
            refs.floatInputs = floats.Select(p => Field(p.Item1, p.Item2)).ToList();
            // Only Eclipse and the fallback kind get toggles and dropdowns. Eclipse has one
            // toggle; the fallback has three text-style toggles.
            if (eclipse || appear)
            {
                refs.toggleInputs = (eclipse ? new[] { "Clockwise" } : new[] { "Bold", "Italic", "Underline" }).Select(n => ComponentPanels.Toggle(f, n)).ToList();
                // Eclipse gets fill method and fill origin dropdowns. The fallback gets alignment
                // and a font list drawn from GameConfig's template fonts.
                refs.dropDownInputs = eclipse
                    ? new List<TMP_Dropdown> { ComponentPanels.Dropdown(f, "Fill Method", ui.OnComponentValueChange, "Horizontal", "Vertical", "Radial 90", "Radial 180", "Radial 360"),
                        ComponentPanels.Dropdown(f, "Fill Origin", ui.OnComponentValueChange, "Bottom", "Right", "Top", "Left") }
                    : new List<TMP_Dropdown> { ComponentPanels.Dropdown(f, "Alignment", ui.OnComponentValueChange, "Center", "Left", "Right"),
                        ComponentPanels.Dropdown(f, "Font", ui.OnComponentValueChange, GameRefs.GameConfig.templatesFonts.Select(t => t.name).ToArray()) };
            }
            // Title gets five swatches, Color 0 to Color 4, while Eclipse and the fallback get one
            // each. Countdown gets none and leaves colorsInputs unassigned.
            if (!countdown) refs.colorsInputs = Enumerable.Range(0, title ? 5 : 1).Select(i => Swatch(f, "Color " + i)).ToList();
            // Every kind gets the three event fields, in the order start, progress, finish, each
            // starting empty.
            refs.eventFields = new[] { "startEvent", "progressEvent", "finishEvent" }.Select(e => Field(e, "")).ToList();
            return form;
        }
    }
}
