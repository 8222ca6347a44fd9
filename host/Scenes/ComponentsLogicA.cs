// Scene "1-Game", the builder's panels of the logic components, part I: ability limiter, camera effect,
// chain event, click input, collision, conditional event, destroy, display text, event merger, randomizer and
// splitter, visibility (Activation is registered in BuilderPanels.cs); the HUD's description panel DisplayText
// shows; and the catalogue's Stone Wall, a wall of man height with a collider (what Collision switches and a click hits). The panels' event lists are rows made from an inactive sample row (child 0 its label, child 1 its event
// field, child 2 its remove button, child 3 a chain event's delay row) with an "Add Event" button under it.
using TMPro;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using Object = UnityEngine.Object;

namespace Host
{
    public static partial class Scenes
    {
        static void RegisterComponentsLogicA() => Engine.RegisterPrefab("Basic Pack/Prefabs/Buildings/Walls/Stone Wall", () =>
        {
            var wall = Object.Instantiate(Resources.Load<GameObject>("Basic Pack/Prefabs/Buildings/Walls/Wall"));
            wall.name = "Stone Wall";
            wall.transform.localScale = new Vector3(3, 3, 0.5f);
            wall.Add<MeshCollider>();
            return wall;
        });

        static void ComponentPanelsLogicA(ComponentPanels panels)
        {
            var hud = Compose.Image("Description", GameHud, active: false);
            GameRefs.descriptionHudText = Compose.Text("Text", hud.transform);

            panels.Add<AbilityLimiterComponentCodeUI>(ComponentType.AbilityLimiter, "Player", (ui, part) =>
            {
                foreach (var f in new[] { "jumpLimit", "runningLimit", "movingLimit", "rotatingLimit" })
                    Compose.Set(ui, f + "Dp", ComponentPanels.Dropdown(part, f + "Dp", ui.OnComponentValueChange, "Allowed", "Blocked"));
            });
            panels.Add<CameraEffectComponentCodeUI>(ComponentType.CameraEffect, "Camera");
            panels.Add<ChainEventComponentCodeUI>(ComponentType.ChainEvent, "Events", (ui, part) =>
            {
                ui.runType = ComponentPanels.Dropdown(part, "runType", ui.OnComponentValueChange, "Once", "Loop", "Forward And Back", "Forward And Back Loop");
                ui.sampleAddObject = EventRows(ui, part, ui.NewAddEvent, ui.RemoveAddObject);
                ComponentPanels.Input(ui.sampleAddObject.transform, "Delay", ui.OnComponentValueChange).text = "1";
            });
            panels.Add<ClickInputComponentCodeUI>(ComponentType.ClickInput, "Input", (ui, part) =>
                ui.distanceNeedDp = ComponentPanels.Dropdown(part, "distanceNeedDp", ui.OnComponentValueChange, "Any", "2 m", "4 m", "6 m", "10 m", "15 m", "20 m", "50 m"));
            panels.Add<CollisionComponentCodeUI>(ComponentType.Collision, "Logic");
            panels.Add<ConditionalEventComponentCodeUI>(ComponentType.ConditionalEvent, "Events", (ui, part) => ui.sampleAddObject = EventRows(ui, part, ui.NewAddEvent, ui.RemoveAddObject));
            panels.Add<DestroyComponentCodeUI>(ComponentType.Destroy, "Logic");
            panels.Add<DisplayTextComponentCodeUI>(ComponentType.DisplayText, "Logic");
            panels.Add<EventMergerComponentCodeUI>(ComponentType.EventMerger, "Events", (ui, part) => ui.sampleAddObject = EventRows(ui, part, ui.NewAddEvent, ui.RemoveAddObject));
            panels.Add<EventRandomizerComponentCodeUI>(ComponentType.EventRandomizer, "Events", (ui, part) => ui.sampleAddObject = EventRows(ui, part, ui.NewAddEvent, ui.RemoveAddObject));
            panels.Add<EventSplitterComponentCodeUI>(ComponentType.EventSplitter, "Events", (ui, part) => ui.sampleAddObject = EventRows(ui, part, ui.NewAddEvent, ui.RemoveAddObject));
            panels.Add<VisibilityComponentCodeUI>(ComponentType.Visibility, "Logic");
        }

        /// <summary>The inactive sample row of an event list and the button adding a row (see the header).</summary>
        static GameObject EventRows(IComponentCodeUI ui, Transform part, UnityAction add, UnityAction<GameObject> remove)
        {
            var row = ComponentPanels.Input(part, "Event", ui.OnComponentValueChange).transform.parent.gameObject;
            row.SetActive(false);
            UnityEventTools.AddObjectPersistentListener(Compose.Button("Remove", row.transform, "Remove").onClick, remove, row);
            Compose.Button("Add Event", part, "Add Event", add);
            return row;
        }
    }
}
