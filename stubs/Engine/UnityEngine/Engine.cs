// The engine stand-in's frame loop (not a Unity API): the host and the tests drive it. It keeps the live objects,
// runs the MonoBehaviour messages in Unity's order, resumes coroutines and invokes, destroys at the end of the
// frame, loads the scenes the host registered and builds the prefabs it registered. Time is simulated.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        // The behaviours and objects destroyed leave the lists at the end of the frame (sweep), in one pass.
        static readonly HashSet<MonoBehaviour> registered = new HashSet<MonoBehaviour>(ReferenceEqualityComparer.Instance);
        static bool sweep;
        static readonly List<Component> pendingAwake = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour target, string method, float time, float repeat)> invokes = new List<(MonoBehaviour, string, float, float)>();
        static readonly List<(Object obj, float time)> destroys = new List<(Object, float)>();
        static readonly List<Task> pendingTasks = new List<Task>();
        static readonly Dictionary<string, (int index, Action build)> scenes = new Dictionary<string, (int, Action)>();
        static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
        static int suspendDepth;
        static float fixedAccumulator;
        static (string name, int index)? sceneRequest;
        static int sceneHandle;

        internal static bool BuildingAsset;
        internal static int SceneHandle => sceneHandle;
        internal static string ActiveSceneName = "";
        internal static int ActiveSceneIndex = -1;

        /// <summary>Subsystems of the stand-in hook in here: physics and network checks each fixed step or frame.</summary>
        public static event Action<float> FixedStep;
        public static event Action BeforeUpdate;
        public static event Action AfterUpdate;
        public static event Action Resetting;

        static Engine() => System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Physics).TypeHandle);

        public static int ExceptionCount { get; internal set; }
        public static bool QuitRequested { get; internal set; }

        // ---------------- registry ----------------
        internal static void Register(GameObject go)
        {
            if (go.isAsset) return;
            go.sceneHandle = sceneHandle;
            objects.Add(go);
        }
        internal static IEnumerable<GameObject> LiveObjects() => objects.Where(o => !o.destroyed).ToList();
        internal static IEnumerable<GameObject> Roots() => objects.Where(o => !o.destroyed && o.transform.parent == null).ToList();
        internal static int RootIndex(GameObject go) => Roots().ToList().IndexOf(go);

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            foreach (var go in LiveObjects())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) { yield return go; continue; }
                foreach (var c in go.LiveComponents().ToList()) if (type.IsInstanceOfType(c)) yield return c;
            }
        }

        // ---------------- lifecycle ----------------
        /// <summary>Builds objects the way a scene or prefab is loaded: fields are set first, Awake and OnEnable run after.</summary>
        public static void Compose(Action build)
        {
            suspendDepth++;
            try { build(); }
            finally { suspendDepth--; }
            if (suspendDepth == 0) AwakePending();
        }

        static void AwakePending()
        {
            while (pendingAwake.Count > 0)
            {
                var list = pendingAwake.ToList();
                pendingAwake.Clear();
                foreach (var c in list)
                    if (!c.destroyed && c.gameObject.activeInHierarchy) Awaken(c);
            }
        }

        internal static void OnComponentAdded(Component c)
        {
            if (c.gameObject.isAsset) return;
            if (c is MonoBehaviour mb && registered.Add(mb)) behaviours.Add(mb);
            if (suspendDepth > 0) { pendingAwake.Add(c); return; }
            if (c.gameObject.activeInHierarchy) Awaken(c);
        }

        internal static void Activate(GameObject root)
        {
            var all = root.transform.SelfAndDescendants().SelectMany(t => t.gameObject.components).ToList();
            foreach (var c in all) if (c is MonoBehaviour mb && registered.Add(mb)) behaviours.Add(mb);
            if (suspendDepth > 0) { pendingAwake.AddRange(all); return; }
            foreach (var c in all)
                if (!c.destroyed && c.gameObject.activeInHierarchy) Awaken(c);
        }

        static void Awaken(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake");
            }
            if (c is Behaviour b && b.enabled && !b.enabledCalled && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.enabledCalled = true;
                Call(b, "OnEnable");
            }
        }

        internal static void OnActiveChanged(GameObject go, bool wasActive)
        {
            if (suspendDepth > 0 || go.isAsset) return;
            bool now = go.activeInHierarchy;
            if (now == wasActive) return;
            var subtree = go.transform.SelfAndDescendants().ToList();
            if (now)
            {
                foreach (var t in subtree)
                    foreach (var c in t.gameObject.components.ToList())
                        if (!c.destroyed && c.gameObject.activeInHierarchy) Awaken(c);
            }
            else
            {
                foreach (var t in subtree)
                    foreach (var c in t.gameObject.components.ToList())
                    {
                        if (c is Behaviour b && b.enabledCalled) { b.enabledCalled = false; Call(b, "OnDisable"); }
                        if (c is MonoBehaviour mb) StopCoroutines(mb, _ => true);
                    }
            }
        }

        internal static void OnEnabledChanged(Behaviour b)
        {
            if (suspendDepth > 0 || !b.awoken || b.destroyed || !b.gameObject.activeInHierarchy) return;
            if (b.enabled && !b.enabledCalled) { b.enabledCalled = true; Call(b, "OnEnable"); }
            else if (!b.enabled && b.enabledCalled) { b.enabledCalled = false; Call(b, "OnDisable"); }
        }

        internal static void OnParentChanged(Transform t, bool wasActive) => OnActiveChanged(t.gameObject, wasActive);

        // ---------------- destroy ----------------
        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (destroys.Any(d => ReferenceEquals(d.obj, obj))) return;
            destroys.Add((obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            switch (obj)
            {
                case GameObject go:
                    {
                        var subtree = go.transform.SelfAndDescendants().ToList();
                        foreach (var t in subtree)
                            foreach (var c in t.gameObject.components.ToList())
                                if (c is Behaviour b && b.enabledCalled) { b.enabledCalled = false; Call(b, "OnDisable"); }
                        foreach (var t in subtree)
                            foreach (var c in t.gameObject.components.ToList())
                                if (c.awoken && !c.destroyed) { c.awoken = false; Call(c, "OnDestroy"); }
                        go.transform.parent?.children.Remove(go.transform);
                        foreach (var t in subtree)
                        {
                            foreach (var c in t.gameObject.components) ForgetComponent(c);
                            t.gameObject.destroyed = true;
                            sweep = true;
                        }
                        break;
                    }
                case Transform tr:
                    Debug.LogError("Destroying the transform component is not allowed.");
                    break;
                case Component c:
                    if (c is Behaviour beh && beh.enabledCalled) { beh.enabledCalled = false; Call(beh, "OnDisable"); }
                    if (c.awoken) { c.awoken = false; Call(c, "OnDestroy"); }
                    ForgetComponent(c);
                    c.gameObject?.components.Remove(c);
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        static void ForgetComponent(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour mb)
            {
                sweep |= registered.Remove(mb);
                StopCoroutines(mb, _ => true);
                invokes.RemoveAll(i => i.target == mb);
            }
        }

        // ---------------- messages ----------------
        internal static MethodInfo FindMethod(Type type, string name, int paramCount)
        {
            var key = (type, name, paramCount);
            if (methodCache.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == paramCount && !x.IsGenericMethodDefinition);
                if (m != null) break;
            }
            methodCache[key] = m;
            return m;
        }

        /// <summary>Calls a Unity message on the component if it has one; an exception is logged and the frame goes on.</summary>
        public static bool Call(Component c, string message, params object[] args)
        {
            var m = FindMethod(c.GetType(), message, args?.Length ?? 0);
            if (m == null) return false;
            try
            {
                var result = m.Invoke(c, args == null || args.Length == 0 ? null : args);
                if (result is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e, null);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return true;
        }

        internal static bool SendMessageTo(MonoBehaviour mb, string method, object value)
        {
            if (value != null && FindMethod(mb.GetType(), method, 1) != null) return Call(mb, method, value);
            return Call(mb, method);
        }

        // ---------------- coroutines and invokes ----------------
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner.destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { Owner = owner, Root = routine, MethodName = methodName };
            co.Stack.Add(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var co in coroutines.Where(c => c.Owner == owner && !c.Done && which(c)).ToList()) co.Done = true;
        }

        /// <summary>Runs the coroutine until it yields something that must be waited for.</summary>
        static void Advance(Coroutine co)
        {
            while (!co.Done)
            {
                var top = co.Stack[co.Stack.Count - 1];
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.Done = true; return; }
                if (co.Done) return;
                if (!more)
                {
                    co.Stack.RemoveAt(co.Stack.Count - 1);
                    if (co.Stack.Count == 0) { co.Done = true; ResumeWaiters(co); return; }
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction))
                {
                    co.Stack.Add(nested);
                    continue;
                }
                co.Waiting = y;
                co.YieldFrame = Time.frameCount;
                if (y is WaitForSeconds w) co.WaitUntilTime = Time.time + w.Seconds;
                return;
            }
        }

        /// <summary>As in Unity, a coroutine that waits for another one goes on as soon as that one ends.</summary>
        static void ResumeWaiters(Coroutine done)
        {
            foreach (var co in coroutines.Where(c => c.Waiting == done && !c.Done && !c.Owner.destroyed).ToList())
            {
                co.Waiting = null;
                Advance(co);
            }
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            switch (co.Waiting)
            {
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForSeconds _: return !endOfFrame && Time.time >= co.WaitUntilTime;
                case CustomYieldInstruction cy: return !endOfFrame && !cy.keepWaiting;
                case Coroutine other: return !endOfFrame && (other.Done || (other.Owner != null && other.Owner.destroyed));
                case AsyncOperation op: return !endOfFrame && op.isDone;
                default: return !endOfFrame && Time.frameCount > co.YieldFrame;
            }
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.Done || co.Owner.destroyed) { co.Done = true; continue; }
                if (Ready(co, endOfFrame)) { co.Waiting = null; Advance(co); }
            }
            coroutines.RemoveAll(c => c.Done);
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat) =>
            invokes.Add((target, method, Time.time + Math.Max(0f, time), repeat));
        internal static void CancelInvokes(MonoBehaviour target, string method) =>
            invokes.RemoveAll(i => i.target == target && (method == null || i.method == method));
        internal static bool IsInvoking(MonoBehaviour target, string method) =>
            invokes.Any(i => i.target == target && (method == null || i.method == method));

        static void RunInvokes()
        {
            for (int guard = 0; guard < 1000; guard++)
            {
                int idx = invokes.FindIndex(i => i.time <= Time.time);
                if (idx < 0) return;
                var inv = invokes[idx];
                if (inv.repeat > 0) invokes[idx] = (inv.target, inv.method, inv.time + inv.repeat, inv.repeat);
                else invokes.RemoveAt(idx);
                if (inv.target.destroyed) { invokes.RemoveAll(i => i.target == inv.target); continue; }
                if (!inv.target.isActiveAndEnabled && inv.repeat > 0) continue;
                if (!Call(inv.target, inv.method)) Debug.LogError($"Trying to Invoke method: {inv.target.GetType().Name}.{inv.method} couldn't be called.");
            }
        }

        /// <summary>A real-time task (an HTTP request) that the next frame waits for, so runs are repeatable.</summary>
        internal static void AddPendingTask(Task t) { lock (pendingTasks) pendingTasks.Add(t); }

        static void WaitPendingTasks()
        {
            Task[] tasks;
            lock (pendingTasks) { tasks = pendingTasks.ToArray(); pendingTasks.Clear(); }
            // Unity's frame loop never waits for tasks; here a frame blocks on them for up to 30
            // seconds, and a faulted task raises nothing.
            if (tasks.Length > 0) Task.WaitAll(tasks.Select(t => t.ContinueWith(_ => { })).ToArray(), TimeSpan.FromSeconds(30));
        }

        /// <summary>Like Unity's, continuations of async code run on the frame loop and their exceptions are logged.</summary>
        sealed class FrameContext : SynchronizationContext
        {
            readonly ConcurrentQueue<(SendOrPostCallback callback, object state)> work = new ConcurrentQueue<(SendOrPostCallback, object)>();
            public override void Post(SendOrPostCallback d, object state) => work.Enqueue((d, state));
            public override void Send(SendOrPostCallback d, object state) => d(state);
            internal void Run()
            {
                for (int n = work.Count; n > 0 && work.TryDequeue(out var w); n--)
                {
                    try { w.callback(w.state); }
                    catch (Exception e) { Debug.LogException(e); }
                }
            }
        }
        static readonly FrameContext frameContext = new FrameContext();

        // ---------------- frame loop ----------------
        static void DestroyDue()
        {
            foreach (var d in destroys.Where(d => d.time <= Time.time).ToList())
            {
                destroys.Remove(d);
                DestroyNow(d.obj);
            }
        }

        public static void Step(float dt = 1f / 60f)
        {
            // A Destroy made between frames (by the host or a test) ends before the next frame, as one made in a frame
            // ends with it: an object instantiated then and destroying itself in Awake never starts.
            DestroyDue();
            SynchronizationContext.SetSynchronizationContext(frameContext);
            Time.BeginFrame(dt);
            foreach (var b in behaviours.ToList())
                if (!b.started && b.awoken && b.isActiveAndEnabled) { b.started = true; Call(b, "Start"); }

            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.BeginFixed();
                foreach (var b in behaviours.ToList()) if (b.started && b.isActiveAndEnabled) Call(b, "FixedUpdate");
                FixedStep?.Invoke(Time.fixedDeltaTime);
                Time.EndFixed();
            }

            BeforeUpdate?.Invoke();
            foreach (var b in behaviours.ToList()) if (b.started && b.isActiveAndEnabled) Call(b, "Update");
            WaitPendingTasks();
            frameContext.Run();
            ResumeCoroutines(false);
            RunInvokes();
            AfterUpdate?.Invoke();
            foreach (var b in behaviours.ToList()) if (b.started && b.isActiveAndEnabled) Call(b, "LateUpdate");
            ResumeCoroutines(true);

            DestroyDue();
            if (sweep)
            {
                sweep = false;
                behaviours.RemoveAll(b => !registered.Contains(b));
                objects.RemoveAll(o => o.destroyed);
            }
            if (sceneRequest is { } req) { sceneRequest = null; LoadSceneNow(req.name, req.index); }
            Input.EndFrame();
        }

        public static void RunFor(float seconds, float dt = 1f / 60f)
        {
            float end = Time.unscaledTime + seconds;
            while (Time.unscaledTime < end - 1e-6f) Step(dt);
        }

        /// <summary>Steps frames until the condition holds; false when the time limit passed first.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds = 30f, float dt = 1f / 60f)
        {
            float end = Time.unscaledTime + maxSeconds;
            while (!condition())
            {
                if (Time.unscaledTime >= end) return false;
                Step(dt);
            }
            return true;
        }

        // ---------------- scenes and prefabs ----------------
        public static void RegisterScene(string name, int buildIndex, Action build) => scenes[name] = (buildIndex, build);

        internal static void RequestScene(string name, int index) => sceneRequest = (name, index);

        internal static string SceneName(int index) => scenes.FirstOrDefault(s => s.Value.index == index).Key;

        public static void LoadSceneNow(string name, int index = -1)
        {
            name ??= SceneName(index);
            if (name == null || !scenes.TryGetValue(name, out var scene))
            {
                Debug.LogError($"Scene '{name ?? index.ToString()}' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            UnloadAll(Roots().Where(r => !r.keptOnLoad).ToList());
            sceneHandle++;
            ActiveSceneName = name;
            ActiveSceneIndex = scene.index;
            Time.OnLevelLoaded();
            Compose(scene.build);
            SceneManagement.SceneManager.RaiseSceneLoaded();
        }

        /// <summary>A scene's unload: every object is disabled first, then destroyed, the latest made first.</summary>
        static void UnloadAll(List<GameObject> roots)
        {
            foreach (var c in roots.SelectMany(r => r.transform.SelfAndDescendants()).SelectMany(t => t.gameObject.components).ToList())
                if (c is Behaviour b && b.enabledCalled && !b.destroyed) { b.enabledCalled = false; Call(b, "OnDisable"); }
            for (int i = roots.Count - 1; i >= 0; i--) DestroyNow(roots[i]);
        }

        public static void RegisterPrefab(string path, Func<GameObject> build) { prefabBuilders[path] = build; prefabs.Remove(path); }

        /// <summary>Builds an asset object (a prefab): never awoken, not in the scene; Instantiate makes live copies.</summary>
        public static GameObject BuildAsset(Func<GameObject> build)
        {
            bool was = BuildingAsset;
            BuildingAsset = true;
            try { return build(); }
            finally { BuildingAsset = was; }
        }

        internal static GameObject LoadPrefab(string path)
        {
            if (prefabs.TryGetValue(path, out var p) && p) return p;
            if (!prefabBuilders.TryGetValue(path, out var build)) return null;
            p = BuildAsset(build);
            prefabs[path] = p;
            return p;
        }

        // ---------------- reset ----------------
        /// <summary>Destroys every object (OnDisable/OnDestroy run, as when the player quits) and drops every
        /// registration and timer, so the next test starts from nothing.</summary>
        public static void Reset(string persistentDataPath = null)
        {
            UnloadAll(Roots().ToList());
            objects.Clear(); behaviours.Clear(); registered.Clear(); pendingAwake.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear();
            lock (pendingTasks) pendingTasks.Clear();
            scenes.Clear(); prefabBuilders.Clear(); prefabs.Clear();
            suspendDepth = 0; fixedAccumulator = 0; sceneRequest = null; BuildingAsset = false;
            ActiveSceneName = ""; ActiveSceneIndex = -1;
            ExceptionCount = 0; QuitRequested = false;
            Time.Reset();
            // A Unity player seeds Random differently at each start; every reset here gives it the
            // same seed, so runs repeat.
            Random.InitState(0);
            Input.Reset();
            Application.Reset(persistentDataPath);
            PlayerPrefs.Reload();
            Resources.Reset();
            Resetting?.Invoke();
        }
    }
}
