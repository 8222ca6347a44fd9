// Stand-in for RLD's RTObjectSelection (package not available here): the selected objects, changed through calls (no
// clicking here); duplicate clones the selection beside the originals, delete switches it off; each change is recorded
// with RTUndoRedo and undone or redone on the real objects. Objects deleted stay switched off until their action is dropped.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RLD
{
    public enum ObjectDeselectReason
    {
        None = 0,
        Click = 1,
        ClickAppend = 2,
        MultiDeselect = 3,
        Undo = 4,
        Redo = 5,
        ClearSelectionCall = 6,
        RemoveFromSelectionCall = 7,
        SetSelectedCall = 8,
        WillBeDeleted = 9
    }

    public class ObjectSelectEventArgs
    {
        public ObjectSelectEventArgs(ObjectSelectReason selectReason) { SelectReason = selectReason; }
        public ObjectSelectReason SelectReason { get; }
    }

    public class ObjectDeselectEventArgs
    {
        public ObjectDeselectEventArgs(ObjectDeselectReason deselectReason) { DeselectReason = deselectReason; }
        public ObjectDeselectReason DeselectReason { get; }
    }

    public class ObjectSelectionChangedEventArgs
    {
        public ObjectSelectionChangedEventArgs(ObjectSelectReason selectReason, List<GameObject> selected,
            ObjectDeselectReason deselectReason, List<GameObject> deselected)
        {
            SelectReason = selectReason;
            DeselectReason = deselectReason;
            ObjectsWhichWereSelected = selected;
            ObjectsWhichWereDeselected = deselected;
        }

        public ObjectSelectReason SelectReason { get; }
        public ObjectDeselectReason DeselectReason { get; }
        public List<GameObject> ObjectsWhichWereSelected { get; }
        public List<GameObject> ObjectsWhichWereDeselected { get; }
    }

    public class ObjectSelectionDuplicationResult
    {
        public ObjectSelectionDuplicationResult(List<GameObject> sourceRoots, List<GameObject> duplicateRoots)
        {
            SourceRoots = sourceRoots;
            DuplicateRoots = duplicateRoots;
        }

        public List<GameObject> SourceRoots { get; }
        public List<GameObject> DuplicateRoots { get; }
        public int NumDuplicatedRoots => DuplicateRoots.Count;
    }

    public class RTObjectSelection : MonoSingleton<RTObjectSelection>
    {
        [NonSerialized] List<GameObject> selected = new List<GameObject>();

        public event ObjectSelectionChangedHandler Changed;
        public event ObjectSelectionDeletedHandler WillBeDeleted;
        public event ObjectSelectionDeletedHandler Deleted;
        public event ObjectSelectionDuplicatedHandler Duplicated;

        // A copy: changing it does not change the selection.
        public List<GameObject> SelectedObjects { get { Prune(); return new List<GameObject>(selected); } }

        public bool SetSelectedObjects(List<GameObject> objects, bool allowUndoRedo) =>
            Change(objects ?? new List<GameObject>(), ObjectSelectReason.SetSelectedCall, ObjectDeselectReason.SetSelectedCall, allowUndoRedo);

        public bool AppendObjects(List<GameObject> objects, bool allowUndoRedo) =>
            Change(SelectedObjects.Concat(objects ?? new List<GameObject>()), ObjectSelectReason.AppendToSelectionCall, ObjectDeselectReason.None, allowUndoRedo);

        public bool RemoveObjects(List<GameObject> objects, bool allowUndoRedo) =>
            Change(SelectedObjects.Where(g => objects == null || !objects.Contains(g)), ObjectSelectReason.None, ObjectDeselectReason.RemoveFromSelectionCall, allowUndoRedo);

        public bool ClearSelection(bool allowUndoRedo) =>
            Change(new List<GameObject>(), ObjectSelectReason.None, ObjectDeselectReason.ClearSelectionCall, allowUndoRedo);

        // Clones the parent-most selected objects in place, under the same parents, and selects the clones.
        public ObjectSelectionDuplicationResult Duplicate()
        {
            var sources = ParentMost(SelectedObjects);
            var clones = new List<GameObject>();
            if (sources.Count == 0) return new ObjectSelectionDuplicationResult(sources, clones);
            var selectionBefore = SelectedObjects;
            foreach (var source in sources)
            {
                Transform t = source.transform;
                GameObject clone = UnityEngine.Object.Instantiate(source, t.position, t.rotation, t.parent);
                clone.name = source.name;
                if (t.parent != null) clone.transform.SetSiblingIndex(t.GetSiblingIndex() + 1);
                clones.Add(clone);
            }
            Change(clones, ObjectSelectReason.None, ObjectDeselectReason.None, false);
            MonoSingleton<RTUndoRedo>.Get.RecordAction(new DuplicateSelectedObjectsAction(this, selectionBefore, clones));
            var result = new ObjectSelectionDuplicationResult(sources, new List<GameObject>(clones));
            Duplicated?.Invoke(result);
            return result;
        }

        // Switches off the parent-most selected objects and clears the selection; undo brings them back.
        public void Delete()
        {
            var roots = ParentMost(SelectedObjects);
            if (roots.Count == 0) return;
            WillBeDeleted?.Invoke();
            var action = new DeleteSelectedObjectsAction(this, SelectedObjects, roots);
            action.Execute();
            Deleted?.Invoke();
        }

        public void DoFocus()
        {
            var objects = SelectedObjects;
            if (objects.Count > 0) MonoSingleton<RTFocusCamera>.Get.Focus(objects);
        }

        internal bool Change(IEnumerable<GameObject> wantedObjects, ObjectSelectReason selectReason, ObjectDeselectReason deselectReason, bool allowUndoRedo)
        {
            Prune();
            var before = new List<GameObject>(selected);
            var wanted = new List<GameObject>();
            foreach (var go in wantedObjects) if (go != null && !wanted.Contains(go)) wanted.Add(go);

            var added = wanted.Where(g => !before.Contains(g) && CanBeSelected(g, selectReason)).ToList();
            var removed = before.Where(g => !wanted.Contains(g)).ToList();
            if (added.Count == 0 && removed.Count == 0) return false;

            selected = wanted.Where(g => before.Contains(g) || added.Contains(g)).ToList();
            foreach (var go in removed)
                foreach (var l in go.GetComponents<IRTObjectSelectionListener>()) l.OnDeselected(new ObjectDeselectEventArgs(deselectReason));
            foreach (var go in added)
                foreach (var l in go.GetComponents<IRTObjectSelectionListener>()) l.OnSelected(new ObjectSelectEventArgs(selectReason));

            Changed?.Invoke(new ObjectSelectionChangedEventArgs(selectReason, added, deselectReason, removed));
            if (allowUndoRedo)
                MonoSingleton<RTUndoRedo>.Get.RecordAction(new ObjectSelectionChangedAction(this, before, new List<GameObject>(selected)));
            return true;
        }

        static bool CanBeSelected(GameObject go, ObjectSelectReason reason)
        {
            foreach (var l in go.GetComponents<IRTObjectSelectionListener>())
                if (!l.OnCanBeSelected(new ObjectSelectEventArgs(reason))) return false;
            return true;
        }

        void Prune() => selected.RemoveAll(g => g == null);

        internal static List<GameObject> ParentMost(List<GameObject> objects) =>
            objects.Where(go => !objects.Any(other => other != go && go.transform.IsChildOf(other.transform))).ToList();
    }

    // A selection change: undo and redo put back the selection before or after it.
    public class ObjectSelectionChangedAction : IUndoRedoAction
    {
        readonly RTObjectSelection selection;
        readonly List<GameObject> before, after;

        public ObjectSelectionChangedAction(RTObjectSelection selection, List<GameObject> before, List<GameObject> after)
        {
            this.selection = selection;
            this.before = before;
            this.after = after;
        }

        RTObjectSelection Selection => selection != null ? selection : RTObjectSelection.Get;

        public void Execute() => MonoSingleton<RTUndoRedo>.Get.RecordAction(this);
        public void Undo() => Selection.Change(before, ObjectSelectReason.Undo, ObjectDeselectReason.Undo, false);
        public void Redo() => Selection.Change(after, ObjectSelectReason.Redo, ObjectDeselectReason.Redo, false);
        public void OnRemovedFromUndoRedoStack() { }
    }

    // A duplicate: undo switches the clones off and puts back the selection before; redo switches them on and selects
    // them; dropped while undone, the clones are destroyed.
    public class DuplicateSelectedObjectsAction : IUndoRedoAction
    {
        readonly RTObjectSelection selection;
        readonly List<GameObject> selectionBefore, clones;
        bool undone;

        public DuplicateSelectedObjectsAction(RTObjectSelection selection, List<GameObject> selectionBefore, List<GameObject> clones)
        {
            this.selection = selection;
            this.selectionBefore = selectionBefore;
            this.clones = new List<GameObject>(clones);
        }

        public List<GameObject> DuplicateRoots => new List<GameObject>(clones);

        RTObjectSelection Selection => selection != null ? selection : RTObjectSelection.Get;

        public void Execute() => MonoSingleton<RTUndoRedo>.Get.RecordAction(this);

        public void Undo()
        {
            undone = true;
            Selection.Change(selectionBefore, ObjectSelectReason.Undo, ObjectDeselectReason.Undo, false);
            foreach (var go in clones) if (go != null) go.SetActive(false);
        }

        public void Redo()
        {
            undone = false;
            foreach (var go in clones) if (go != null) go.SetActive(true);
            Selection.Change(clones, ObjectSelectReason.Redo, ObjectDeselectReason.Redo, false);
        }

        public void OnRemovedFromUndoRedoStack()
        {
            if (!undone) return;
            foreach (var go in clones) if (go != null) UnityEngine.Object.Destroy(go);
        }
    }

    // A delete: the objects are switched off and deselected; undo switches them on and selects what was selected;
    // dropped while deleted, they are destroyed.
    public class DeleteSelectedObjectsAction : IUndoRedoAction
    {
        readonly RTObjectSelection selection;
        readonly List<GameObject> selectionBefore, deletedObjects;
        bool deleted;

        public DeleteSelectedObjectsAction(RTObjectSelection selection, List<GameObject> selectionBefore, List<GameObject> deletedObjects)
        {
            this.selection = selection;
            this.selectionBefore = selectionBefore;
            this.deletedObjects = new List<GameObject>(deletedObjects);
        }

        public List<GameObject> DeletedObjects => new List<GameObject>(deletedObjects);

        RTObjectSelection Selection => selection != null ? selection : RTObjectSelection.Get;

        public void Execute()
        {
            DoDelete(ObjectDeselectReason.WillBeDeleted);
            MonoSingleton<RTUndoRedo>.Get.RecordAction(this);
        }

        public void Undo()
        {
            deleted = false;
            foreach (var go in deletedObjects) if (go != null) go.SetActive(true);
            Selection.Change(selectionBefore, ObjectSelectReason.Undo, ObjectDeselectReason.Undo, false);
        }

        public void Redo() => DoDelete(ObjectDeselectReason.Redo);

        void DoDelete(ObjectDeselectReason reason)
        {
            deleted = true;
            Selection.Change(Selection.SelectedObjects.Where(g => !deletedObjects.Any(d => d != null && g.transform.IsChildOf(d.transform))),
                ObjectSelectReason.None, reason, false);
            foreach (var go in deletedObjects) if (go != null) go.SetActive(false);
        }

        public void OnRemovedFromUndoRedoStack()
        {
            if (!deleted) return;
            foreach (var go in deletedObjects) if (go != null) UnityEngine.Object.Destroy(go);
        }
    }
}
