// Scene "1-Game", the land builder's motion and physics component panels: Follow, Force, Grab, LookAt,
// Parent, RigidBody, RotateAround, SetPosition, Teleport and Transform, registered through ComponentPanels (see
// BuilderPanels.cs's header). Each build composes the type's dropdown options and the parts its panel shows or hides
// (a row group, an object search, the Force panel's Rigidbody warning, the Teleport panel's record button, the Transform
// panel's key list with its key template and key details template, preview buttons and path line); every other field
// gets its row from ComponentPanels.
using System.Linq;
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
        /// Registers the motion and physics panels. Each lambda builds what ComponentPanels cannot
        /// derive from field names: dropdown options, groups that other code shows or hides, and
        /// buttons bound to UI methods.
        /// </summary>
        static void ComponentPanelsMotion(ComponentPanels panels)
        {
            // Follow and LookAt build the same target dropdown, where index 0 is Player and index
            // 1 is Object.
            panels.Add<FollowComponentCodeUi>(ComponentType.Follow, "Motion", (ui, part) =>
                ui.targetDp = ComponentPanels.Dropdown(part, "targetDp", ui.OnComponentValueChange, "Player", "Object"));
            panels.Add<LookAtComponentCodeUI>(ComponentType.LookAt, "Motion", (ui, part) =>
                ui.targetDp = ComponentPanels.Dropdown(part, "targetDp", ui.OnComponentValueChange, "Player", "Object"));
            panels.Add<RotateAroundComponentCodeUI>(ComponentType.RotateAround, "Motion", (ui, part) =>
            {
                ui.targetType = ComponentPanels.Dropdown(part, "targetType", ui.OnComponentValueChange, "Self", "Object", "Player");
                // Unlike Force's object search below, this search group is created active.
                ui.otherObjectSearchUI = Compose.Ui("Object Search", part);
                ui.objectSearchField = ComponentPanels.Input(ui.otherObjectSearchUI.transform, "objectSearchField", ui.OnComponentValueChange);
                // For axis x this makes the group "xAxislimitObject" with the inputs
                // "xAxislimitMin" and "xAxislimitMax". Compose.Set matches these strings to the
                // UI's field names, so their exact casing matters.
                foreach (var axis in "xyz")
                {
                    var limit = Compose.Ui(axis + "AxislimitObject", part);
                    Compose.Set(ui, axis + "AxislimitObject", limit);
                    foreach (var end in new[] { "Min", "Max" })
                        Compose.Set(ui, axis + "Axislimit" + end, ComponentPanels.Input(limit.transform, axis + "Axislimit" + end, ui.OnComponentValueChange));
                }
            });
            panels.Add<SetPositionComponentCodeUI>(ComponentType.SetPosition, "Motion");
            panels.Add<ParentComponentCodeUI>(ComponentType.Parent, "Motion", (ui, part) =>
            {
                ui.parentTypeDp = ComponentPanels.Dropdown(part, "parentTypeDp", ui.OnComponentValueChange, "Object", "Player");
                // The parent object's name goes into the field eventNameField, under the row label
                // "Parent Object".
                ui.eventNameField = ComponentPanels.Input(part, "Parent Object", ui.OnComponentValueChange);
                ui.playerParentTypeDp = ComponentPanels.Dropdown(part, "playerParentTypeDp", ui.OnComponentValueChange,
                    "Body", "Head", "Right Hand", "Left Hand", "Right Leg", "Left Leg", "Spine", "Hips");
                // The position and rotation inputs report to OnFieldsValuesChanges, not
                // OnComponentValueChange like the dropdowns above.
                foreach (var f in new[] { "posXfiled", "posYfiled", "posZfiled", "rotXfiled", "rotYfiled", "rotZfiled" })
                    Compose.Set(ui, f, ComponentPanels.Input(part, f, ui.OnFieldsValuesChanges));
            });
            // Only the Record Point button's Image is kept, not the Button itself.
            panels.Add<TeleportComponentCodeUI>(ComponentType.Teleport, "Motion", (ui, part) =>
                ui.dummyImageSetting = Compose.Button("Record Point", part, "Record Point", ui.EditTeleportPoint).GetComponent<Image>());
            panels.Add<TransformComponentCodeUI>(ComponentType.Transform, "Motion", TransformPanel);
            panels.Add<GrabComponentCodeUI>(ComponentType.Grab, "Physics");
            panels.Add<RigidbodyComponentCodeUI>(ComponentType.RigidBody, "Physics");
            panels.Add<ForceonComponentCodeUI>(ComponentType.Force, "Physics", (ui, part) =>
            {
                // The Add Rigid Body button is a child of the warning text, so hiding the warning
                // also hides the button.
                ui.warningObject = Compose.Text("Rigidbody Warning", part, "A force needs a Rigid Body.", active: false).gameObject;
                Compose.Button("Add Rigidbody", ui.warningObject.transform, "Add Rigid Body", ui.AddRigidbody);
                ui.type = ComponentPanels.Dropdown(part, "type", ui.OnComponentValueChange, "Pulse", "Constant");
                ui.space = ComponentPanels.Dropdown(part, "space", ui.OnComponentValueChange, "World", "Local", "Camera", "Player", "Object");
                ui.DirectionObject = Compose.Ui("Direction", part);
                // The uppercase "XYZ" gives the field names dX, dY and dZ, all bound to
                // ChangeValuesFromInputField.
                foreach (var axis in "XYZ")
                    Compose.Set(ui, "d" + axis, ComponentPanels.Input(ui.DirectionObject.transform, "d" + axis, ui.ChangeValuesFromInputField));
                // The object search starts hidden because the space dropdown opens on World, not
                // Object.
                ui.selectObject = Compose.Ui("Object Search", part, active: false);
                ui.objectSearchField = ComponentPanels.Input(ui.selectObject.transform, "objectSearchField", ui.OnComponentValueChange);
            });
        }

        /// <summary>The Transform panel: its settings, preview buttons and path line, then the key list (Add Key, the key
        /// row template opening a key's details) and the key details template (ease, events, speed or time, delay, the
        /// relative and absolute target rows, start and change type, preview and edit switches).</summary>
        static void TransformPanel(TransformComponentCodeUI ui, Transform part)
        {
            ui.wrapeModeDp = ComponentPanels.Dropdown(part, "wrapeModeDp", ui.OnComponentValueChange, "Once", "Loop", "Ping Pong", "Ping Pong Loop");
            // Preview and Stop both call PreviewTransformAnimation. Stop starts hidden, so the two
            // buttons act as one toggle, and the UI shows whichever half applies.
            ui.FullPreviwe = Compose.Button("Preview", part, "Preview", ui.PreviewTransformAnimation).gameObject;
            ui.fullPreviwing = Compose.Button("Stop Preview", part, "Stop", ui.PreviewTransformAnimation, active: false).gameObject;
            // The LineRenderer on the Path object is kept in ui.line for drawing the path.
            ui.line = Compose.Object("Path", part).AddComponent<LineRenderer>();
            // The Keys container is created before the Add Key button, so the button comes after
            // the list among the part's children.
            var keys = Compose.Ui("Keys", part).transform;
            Compose.Button("Add Key", part, "Add Key", ui.AddNewAnimationKey);

            // The key row template is an inactive button. Its label is found with includeInactive
            // set to true, because the row is inactive. The Open arrow starts hidden and the
            // Closed arrow starts shown.
            var row = Compose.Button("Key", keys, "Key", active: false);
            var opener = ui.sampleAnimCompKeyOpeneter = row.gameObject.Add<SampleAnimCompKeyOpeneter>(("transformComponentCodeUI", ui),
                ("nameText", row.GetComponentInChildren<TMP_Text>(true)), ("openArrowObject", Compose.Ui("Open", row.transform, active: false)),
                ("closeArrowObject", Compose.Ui("Closed", row.transform)));
            // Clicking the row toggles that key's details. The Delete listener is persistent and
            // stores the opener as its argument, so DeleteAnimationKey receives the row's opener.
            Compose.Wire(row.onClick, opener.ToggleOpenKeyEdit);
            UnityEventTools.AddObjectPersistentListener(Compose.Button("Delete Key", row.transform, "Delete").onClick, ui.DeleteAnimationKey, opener);

            // The key details template is a hidden child of Keys.
            // SamplePartTransformAnimationComponent gets the panel's UI through its
            // transformComponentCodeUI field.
            var d = ui._samplePartTransformAnimationComponent = Compose.Ui("Key Details", keys, active: false).Add<SamplePartTransformAnimationComponent>(("transformComponentCodeUI", ui));
            var t = d.transform;
            d.keyText = Compose.Text("Title", t);
            (d.previewObject, d.previewingObject) = (Compose.Button("Preview Key", t, "Preview", d.TogglePreview).gameObject, Compose.Button("Stop Key", t, "Stop", d.TogglePreview, active: false).gameObject);
            (d.editObject, d.editingObject) = (Compose.Button("Edit Key", t, "Edit", d.ToggleEdit).gameObject, Compose.Button("Lock Key", t, "Lock", d.ToggleEdit, active: false).gameObject);
            var fields = Compose.Ui("Fields", t);
            // All of the key's inputs share one CanvasGroup, which is added to d.canvasGroups, so
            // they can be made interactable or not together.
            d.canvasGroups.Add(fields.AddComponent<CanvasGroup>());
            var f = fields.transform;
            // The method group is converted to a UnityAction once and reused for every field
            // below.
            UnityAction change = ui.OnComponentValueChange;
            // The instance serves only to read its ease table. ReturnEaseByNumber(i) for i from 0
            // to 35 gives the 36 option labels, so option index i names ease number i.
            var eases = new TransformComponentCode(); // the game's table of ease numbers
            d.easeTypeField = ComponentPanels.Dropdown(f, "easeTypeField", change, Enumerable.Range(0, 36).Select(i => eases.ReturnEaseByNumber(i).ToString()).ToArray());
            // The ease model dropdown gets no options here.
            d.easeModelField = ComponentPanels.Dropdown(f, "easeModelField", change);
            d.onStartPlayingEventField = ComponentPanels.Input(f, "onStartPlayingEventField", change);
            d.onFinishPlayingEventField = ComponentPanels.Input(f, "onFinishPlayingEventField", change);
            d.animateByDp = ComponentPanels.Dropdown(f, "animateByDp", change, "Speed", "Time");
            d.speedField = ComponentPanels.Input(f, "speedField", change);
            d.timeField = ComponentPanels.Input(f, "timeField", change);
            d.delayField = ComponentPanels.Input(f, "delayField", change);
            // For kind "pos" this builds the group Move with the label "Move by" shown, the label
            // "Move to" hidden, and the inputs posXField, posYField and posZField.
            foreach (var (kind, label) in new[] { ("pos", "Move"), ("rot", "Rotate"), ("scale", "Scale") })
            {
                var target = Compose.Ui(label, f).transform;
                // addPosObjects and setPosObjects collect the labels of all three kinds, including
                // rotate and scale, despite their names.
                d.addPosObjects.Add(Compose.Text("Add", target, label + " by").gameObject);
                d.setPosObjects.Add(Compose.Text("Set", target, label + " to", active: false).gameObject);
                foreach (var axis in "XYZ") Compose.Set(d, kind + axis + "Field", ComponentPanels.Input(target, kind + axis + "Field", change));
            }
            // The start and change-type dropdowns open on "Where It Is" and "Add", which matches
            // the "by" labels being the ones shown.
            d.initialTransformDp = ComponentPanels.Dropdown(f, "initialTransformDp", change, "Where It Is", "From Its Start");
            d.changeValueTypeDp = ComponentPanels.Dropdown(f, "changeValueTypeDp", change, "Add", "Set");
        }
    }
}
