// Stand-in for RLD's RTUndoRedo (package not available here): a stack of IUndoRedoAction; recording drops the actions
// that were undone, the oldest actions past the limit are dropped too, and a dropped action is told so.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RLD
{
    public enum UndoRedoOpType
    {
        Undo = 0,
        Redo = 1
    }

    public class YesNoAnswer
    {
        int numNo;

        public bool HasNo => numNo > 0;

        public void No() => numNo++;
        public void Reset() => numNo = 0;
    }

    public delegate void UndoRedoActionHandler(IUndoRedoAction action);

    public class RTUndoRedo : MonoSingleton<RTUndoRedo>
    {
        public int ActionLimit = 50;

        [NonSerialized] readonly List<IUndoRedoAction> actions = new List<IUndoRedoAction>();
        // Index of the last action done; the ones above it were undone and can be redone.
        [NonSerialized] int current = -1;

        public event CanUndoRedoHandler CanUndoRedo;
        public event UndoRedoActionHandler UndoEnd;
        public event UndoRedoActionHandler RedoEnd;

        public bool CanUndo => current >= 0;
        public bool CanRedo => current < actions.Count - 1;

        public void RecordAction(IUndoRedoAction action)
        {
            if (action == null) return;
            var dropped = actions.Skip(current + 1).ToList();
            actions.RemoveRange(current + 1, dropped.Count);
            actions.Add(action);
            current = actions.Count - 1;
            while (actions.Count > Math.Max(1, ActionLimit))
            {
                dropped.Add(actions[0]);
                actions.RemoveAt(0);
                current--;
            }
            foreach (var a in dropped) a.OnRemovedFromUndoRedoStack();
        }

        public void Undo()
        {
            if (!CanUndo || !Allowed(UndoRedoOpType.Undo)) return;
            var action = actions[current--];
            action.Undo();
            UndoEnd?.Invoke(action);
        }

        public void Redo()
        {
            if (!CanRedo || !Allowed(UndoRedoOpType.Redo)) return;
            var action = actions[++current];
            action.Redo();
            RedoEnd?.Invoke(action);
        }

        public void ClearActions()
        {
            var dropped = actions.ToList();
            actions.Clear();
            current = -1;
            foreach (var a in dropped) a.OnRemovedFromUndoRedoStack();
        }

        bool Allowed(UndoRedoOpType opType)
        {
            if (CanUndoRedo == null) return true;
            var answer = new YesNoAnswer();
            CanUndoRedo(opType, answer);
            return !answer.HasNo;
        }

        // The stack goes with its owner: objects kept only for an undo are destroyed with it.
        void OnDestroy() => ClearActions();
    }

    // Records objects that were just spawned: undo switches them off, redo on; dropped while undone, they are destroyed.
    public class PostObjectSpawnAction : IUndoRedoAction
    {
        readonly List<GameObject> spawnedObjects;
        bool undone;

        public PostObjectSpawnAction(List<GameObject> spawnedObjects)
        {
            this.spawnedObjects = spawnedObjects == null ? new List<GameObject>() : new List<GameObject>(spawnedObjects);
        }

        public void Execute() => MonoSingleton<RTUndoRedo>.Get.RecordAction(this);

        public void Undo()
        {
            undone = true;
            RTObjectSelection.Get.RemoveObjects(spawnedObjects, false);
            foreach (var go in spawnedObjects) if (go != null) go.SetActive(false);
        }

        public void Redo()
        {
            undone = false;
            foreach (var go in spawnedObjects) if (go != null) go.SetActive(true);
        }

        public void OnRemovedFromUndoRedoStack()
        {
            if (!undone) return;
            foreach (var go in spawnedObjects) if (go != null) UnityEngine.Object.Destroy(go);
        }
    }
}
