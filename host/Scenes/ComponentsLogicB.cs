// Scene "1-Game", the land builder's logic components II: the panels of HUD Controller, Input Button,
// Letter Input, Nft Limiter, Nft Requirement, Reset, Spawner, Tag Changer, Timer, Trigger and Value Counter (Game Starter
// and Prize are in BuilderPanels.cs), and the HUD parts these components show while played: the letter input HUD, the
// timer's text, the engineer's game-start popup, the value counter's HUD text and its slider prefab
// (Resources "HomeBuilder/ValueCounterSlider": a bar whose child 0's child 0 is the fill image). The Tree model is solid on
// the builder objects' layer 19, where Trigger zones meet tagged objects.
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        static void RegisterLogicBPrefabs()
        {
            // The slider is a bare object with an image "Bar", and Bar's only child is the image
            // "Fill". This matches the header's "child 0's child 0" path to the fill image.
            Engine.RegisterPrefab("HomeBuilder/ValueCounterSlider", () =>
            {
                var slider = new GameObject("ValueCounterSlider");
                // The inner call makes Bar under the slider and returns its image, and the outer
                // call makes Fill under Bar. The type is Filled so that Fill's fill amount can
                // show the counter's value as part of a bar.
                Compose.Image("Fill", Compose.Image("Bar", slider.transform).transform).type = Image.Type.Filled;
                return slider;
            });
            Engine.RegisterPrefab("Basic Pack/Prefabs/Nature/Trees/Tree", () =>
            {
                // The layer is set in the initializer, before any component is added, so the
                // collider is on layer 19 from the start.
                var tree = new GameObject("Tree") { layer = 19 };
                tree.Add<MeshFilter>().sharedMesh = Resources.Load<Mesh>("Basic Pack/Meshes/Tree");
                tree.Add<MeshRenderer>().sharedMaterial = Resources.Load<Material>("Basic Pack/Materials/Nature/Bark");
                tree.Add<BoxCollider>();
                return tree;
            });
        }

        /// <summary>
        /// Builds the HUD objects these components use during play and stores them on GameRefs.
        /// Then it registers each component type's panel with a category. Where a lambda is given,
        /// it fills the fields of the panel's UI class that ComponentPanels does not build by
        /// itself.
        /// </summary>
        static void ComponentPanelsLogicB(ComponentPanels panels)
        {
            var r = GameRefs;
            // The letter input HUD starts hidden. LetterInputHud gets its text and answer field
            // through the field names "descriptionText" and "inputFiled", so those strings must
            // match its fields. It must exist before the two buttons below, which bind its Confirm
            // and ForceClose.
            var letters = Compose.Ui("Letter Input", GameHud, active: false);
            r.letterInputHud = letters.Add<LetterInputHud>(("descriptionText", Compose.Text("Description", letters.transform)), ("inputFiled", Compose.Input("Answer", letters.transform)));
            Compose.Button("Confirm", letters.transform, "Confirm", r.letterInputHud.Confirm);
            Compose.Button("Close", letters.transform, "Close", r.letterInputHud.ForceClose);
            // The timer's object starts hidden. Its text child is kept in its own reference so the
            // timer can write the time without searching the hierarchy.
            r.builderTimerObject = Compose.Ui("Builder Timer", GameHud, active: false);
            r.builderTimerText = Compose.Text("Time", r.builderTimerObject.transform);
            // The popup text starts hidden, and only its GameObject is kept, for turning it on and
            // off.
            r.enginearGameStartPopUp = Compose.Text("Game Started", GameHud, "The game started.", active: false).gameObject;
            // valueCounterHud is read from GameRefs, not created here, so it must already be set
            // when this runs. Only its text child is added.
            r.valueCounterHud.hudText = Compose.Text("Text", r.valueCounterHud.transform);

            panels.Add<HudControllerComponentCodeUI>(ComponentType.HUDController, "Game");
            // A dropdown's value is the index of the chosen option, so F is 0 and D is 7 in this
            // list.
            panels.Add<InputButtononComponentCodeUI>(ComponentType.InputButton, "Input", (ui, part) =>
                ui.keySelection = ComponentPanels.Dropdown(part, "keySelection", ui.OnComponentValueChange, "F", "G", "H", "J", "W", "A", "S", "D"));
            panels.Add<LetterInputComponentCodeUI>(ComponentType.LetterInput, "Input");
            panels.Add<NftLimiterComponentCodeUI>(ComponentType.NftLimiter, "NFT", (ui, part) =>
            {
                // Compose.Set assigns each dropdown to the UI field of the same name. Because the
                // options run "0" to "6", the dropdown's index equals the count it shows; for
                // example, index 3 shows "3".
                foreach (var f in new[] { "jumpLimitDp", "runningLimitDp", "skateLimitDp", "jetpackLimitDp" })
                    Compose.Set(ui, f, ComponentPanels.Dropdown(part, f, ui.OnComponentValueChange, "0", "1", "2", "3", "4", "5", "6"));
            });
            // The NFT list has just its Add NFT button and a hidden sample row whose input is
            // named nftName.
            panels.Add<NftRequirementComponentCodeUI>(ComponentType.NftRequirement, "NFT", (ui, part) =>
                ui.sampleAddObject = SampleRow(part, "Add NFT", "nftName", ui.NewAddEvent, ui.OnComponentValueChange));
            panels.Add<ResetComponentCodeUI>(ComponentType.Reset, "Logic");
            panels.Add<SpawnerComponentCodeUI>(ComponentType.Spawner, "Logic");
            panels.Add<TagChangerComponentCodeUI>(ComponentType.TagChanger, "Logic");
            panels.Add<TimerComponentCodeUi>(ComponentType.Timer, "Game");
            panels.Add<TriggerComponentCodeUI>(ComponentType.Trigger, "Logic", (ui, part) =>
            {
                // The Box group is built active and the Sphere group hidden, matching the shape
                // dropdown's first option, Box.
                ui.shapeDp = ComponentPanels.Dropdown(part, "shapeDp", ui.OnComponentValueChange, "Box", "Sphere");
                ui.boxObject = Compose.Ui("Box", part);
                foreach (var f in new[] { "sizeXboxFiled", "sizeYboxFiled", "sizeZboxFiled" })
                    Compose.Set(ui, f, ComponentPanels.Input(ui.boxObject.transform, f, ui.OnComponentValueChange, onEndEdit: true));
                ui.radiusObject = Compose.Ui("Sphere", part, active: false);
                ui.radiusFiled = ComponentPanels.Input(ui.radiusObject.transform, "radiusFiled", ui.OnComponentValueChange, onEndEdit: true);
                ui.targetDp = ComponentPanels.Dropdown(part, "targetDp", ui.OnComponentValueChange, "Player", "Tagged Objects");
                // The tag list starts hidden, matching the target dropdown's first option, Player.
                // Its sample row and Add Tag button sit inside this group, so they show only when
                // the group is shown.
                ui.addTagListObject = Compose.Ui("Tags", part, active: false);
                ui.sampleAddObject = SampleRow(ui.addTagListObject.transform, "Add Tag", "tagName", ui.NewAddTag, ui.OnComponentValueChange);
            });
            panels.Add<ValueCounterComponentCodeUI>(ComponentType.ValueCounter, "Game", (ui, part) =>
            {
                // The value counter has two lists, add events and subtract events, and each has
                // its own button and hidden sample row.
                ui.sampleAddObject = SampleRow(part, "Add Event", "eventToAdd", ui.NewAddEvent, ui.OnComponentValueChange);
                ui.sampleReduceObject = SampleRow(part, "Add Subtract Event", "eventToReduce", ui.NewReduceEvent, ui.OnComponentValueChange);
                ui.targetNumber = ComponentPanels.Dropdown(part, "targetNumber", ui.OnComponentValueChange, "Screen", "Player", "Object");
                ui.textTypeFormat = ComponentPanels.Dropdown(part, "textTypeFormat", ui.OnComponentValueChange, "/", ":", "out of", "%");
                // The target-object search and the offset inputs start hidden; Screen is the
                // target dropdown's first option.
                ui.otherObjectSearchUI = Compose.Ui("Target Object", part, active: false);
                ui.objectSearchField = ComponentPanels.Input(ui.otherObjectSearchUI.transform, "objectSearchField", ui.OnComponentValueChange, onEndEdit: true);
                ui.offsetTarget = Compose.Ui("Offset", part, active: false);
                foreach (var f in new[] { "xSetField", "ySetField", "zSetField" })
                    Compose.Set(ui, f, ComponentPanels.Input(ui.offsetTarget.transform, f, ui.OnComponentValueChange, onEndEdit: true));
            });
        }

        /// <summary>A list's add button and its inactive sample row (label child 0, field child 1) that the button
        /// copies.</summary>
        static GameObject SampleRow(Transform parent, string add, string field, UnityAction onAdd, UnityAction onChange)
        {
            // The button is created before the row, so it comes first among the parent's children.
            Compose.Button(add, parent, add, onAdd);
            // Input returns the input field, and its parent is the row that holds the label and
            // the field. That row is what the method returns as the sample.
            var row = ComponentPanels.Input(parent, field, onChange).transform.parent.gameObject;
            // The sample row is hidden so the template itself never shows in the panel.
            row.SetActive(false);
            return row;
        }
    }
}
