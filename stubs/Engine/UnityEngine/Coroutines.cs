// Stand-in for Unity's coroutine and yield types (engine not available here); the frame loop in Engine resumes them.
using System;
using System.Collections;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour Owner;
        internal IEnumerator Root;
        internal string MethodName;
        internal System.Collections.Generic.List<IEnumerator> Stack = new System.Collections.Generic.List<IEnumerator>();
        internal object Waiting;
        internal float WaitUntilTime;
        internal int YieldFrame;
        internal bool Done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float until;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting => Time.realtimeSinceStartup < until;
    }

    /// <summary>An operation that finishes later: either at a frame the engine marks, or when a real task ends.</summary>
    public class AsyncOperation : YieldInstruction
    {
        internal Task task;
        bool doneFlag;
        /// <summary>
        /// Unlike Unity, which calls a handler added after completion at once, a handler added late
        /// here is never called.
        /// </summary>
        public event Action<AsyncOperation> completed;
        public int priority { get; set; }
        public virtual bool isDone => doneFlag || (task != null && task.IsCompleted);
        /// <summary>
        /// Only 0 or 1 here, while Unity reports fractional progress as the operation runs.
        /// </summary>
        public virtual float progress => isDone ? 1f : 0f;
        internal void MarkDone() { doneFlag = true; completed?.Invoke(this); }
    }
}
