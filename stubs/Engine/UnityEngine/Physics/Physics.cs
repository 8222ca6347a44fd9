// Stand-in for Unity's physics (engine not available here), plain: raycasts and overlaps test collider world
// bounds; each fixed step finds trigger overlaps (a trigger and a Rigidbody or CharacterController) and sends
// OnTriggerEnter/Stay/Exit; a Rigidbody integrates its velocity and gravity. Before each Update the collider under the
// mouse (a ray from Camera.main) gets OnMouseOver, OnMouseDown on a left press, OnMouseUpAsButton on the release.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
    [Flags]
    public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }
    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic, ContinuousSpeculative }
    [Flags] public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
    }

    public struct LayerMask
    {
        int mask;
        public int value { get => mask; set => mask = value; }
        public static implicit operator int(LayerMask m) => m.mask;
        public static implicit operator LayerMask(int v) => new LayerMask { mask = v };
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = ~0;
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
        public static bool queriesHitTriggers { get; set; } = true;

        static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static GameObject mouseDownOn;

        static Physics()
        {
            Engine.FixedStep += Simulate;
            Engine.BeforeUpdate += SendMouseEvents;
            Engine.Resetting += () => { ignoredLayers.Clear(); touching.Clear(); mouseDownOn = null; gravity = new Vector3(0, -9.81f, 0); queriesHitTriggers = true; };
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            var key = (Math.Min(layer1, layer2), Math.Max(layer1, layer2));
            if (ignore) ignoredLayers.Add(key); else ignoredLayers.Remove(key);
        }
        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => ignoredLayers.Contains((Math.Min(layer1, layer2), Math.Max(layer1, layer2)));

        internal static IEnumerable<Collider> LiveColliders() =>
            Engine.FindObjects(typeof(Collider), false).Cast<Collider>().Where(c => c.enabled);

        static bool Hits(Collider c, int layerMask, QueryTriggerInteraction q) =>
            ((1 << c.gameObject.layer) & layerMask) != 0 &&
            (!c.isTrigger || q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers));

        // ---- raycasts ----
        internal static bool RaycastCollider(Collider c, Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = default;
            var b = c.bounds;
            if (b.Contains(ray.origin)) return false;
            if (!RayBox(ray, b, out float t, out Vector3 normal) || t > maxDistance) return false;
            hit = new RaycastHit { point = ray.GetPoint(t), normal = normal, distance = t, collider = c };
            return true;
        }

        static bool RayBox(Ray ray, Bounds b, out float tHit, out Vector3 normal)
        {
            tHit = 0; normal = Vector3.zero;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int axis = 0; float sign = 1;
            for (int i = 0; i < 3; i++)
            {
                float o = ray.origin[i], d = ray.direction[i], lo = b.min[i], hi = b.max[i];
                if (Math.Abs(d) < 1e-9f) { if (o < lo || o > hi) return false; continue; }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                float s = -1;
                if (t1 > t2) { (t1, t2) = (t2, t1); s = 1; }
                if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            if (tmin < 0) return false;
            tHit = tmin;
            var n = Vector3.zero; n[axis] = sign; normal = n;
            return true;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            var hits = new List<RaycastHit>();
            foreach (var c in LiveColliders())
                if (Hits(c, layerMask, q) && RaycastCollider(c, ray, maxDistance, out var h)) hits.Add(h);
            return hits.OrderBy(h => h.distance).ToArray();
        }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => RaycastAll(new Ray(origin, direction), maxDistance, layerMask);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            var all = RaycastAll(ray, maxDistance, layerMask, q);
            hitInfo = all.FirstOrDefault();
            return all.Length > 0;
        }
        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => Raycast(ray, out _, maxDistance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) => Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask, q);
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => Raycast(new Ray(origin, direction), out _, maxDistance, layerMask);

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) =>
            LiveColliders().Where(c => Hits(c, layerMask, q) && (c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();

        // ---- mouse messages ----
        static void SendMouseEvents()
        {
            var cam = Camera.main;
            if (cam == null) return;
            // Only OnMouseDown, OnMouseOver and OnMouseUpAsButton are sent. Unity also sends
            // OnMouseEnter, OnMouseExit, OnMouseDrag and OnMouseUp.
            var over = Raycast(cam.ScreenPointToRay(Input.mousePosition), out var hit) ? hit.collider.gameObject : null;
            if (Input.GetMouseButtonDown(0)) { mouseDownOn = over; Message(over, "OnMouseDown"); }
            // On release nothing goes to the object that was pressed unless the pointer is still
            // over it. In Unity, that object gets OnMouseUp wherever the pointer is.
            if (Input.GetMouseButtonUp(0))
            {
                if (over != null && over == mouseDownOn) Message(over, "OnMouseUpAsButton");
                mouseDownOn = null;
            }
            Message(over, "OnMouseOver");
        }

        static void Message(GameObject go, string message)
        {
            if (go) foreach (var mb in go.GetComponents<MonoBehaviour>()) if (mb) Engine.Call(mb, message);
        }

        // ---- the fixed step ----
        static bool IsBody(Collider c) => c is CharacterController || c.attachedRigidbody != null;

        public static void Simulate(float dt)
        {
            // Bodies are integrated before overlaps are found, so triggers see the positions after
            // this step's movement.
            foreach (var rb in Engine.FindObjects(typeof(Rigidbody), false).Cast<Rigidbody>().ToList()) rb.Integrate(dt);

            var colliders = LiveColliders().ToList();
            var boxes = colliders.ToDictionary(c => c, c => c.bounds);
            var now = new HashSet<(Collider, Collider)>();
            // Only pairs that involve a trigger are found. Solid contacts send no
            // OnCollisionEnter, OnCollisionStay or OnCollisionExit, unlike Unity, and nothing is
            // pushed apart.
            foreach (var trigger in colliders.Where(c => c.isTrigger))
                foreach (var other in colliders)
                {
                    if (other == trigger || (other.isTrigger && other.GetInstanceID() < trigger.GetInstanceID())) continue;
                    if (!IsBody(trigger) && !IsBody(other)) continue;
                    if (GetIgnoreLayerCollision(trigger.gameObject.layer, other.gameObject.layer)) continue;
                    if (trigger.attachedRigidbody != null && trigger.attachedRigidbody == other.attachedRigidbody) continue;
                    if (boxes[trigger].Intersects(boxes[other])) now.Add((trigger, other));
                }
            foreach (var pair in now)
                Send(pair, touching.Contains(pair) || touching.Contains((pair.Item2, pair.Item1)) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (var pair in touching.Where(p => !now.Contains(p) && !now.Contains((p.Item2, p.Item1))).ToList())
                if (pair.Item1 && pair.Item2 && pair.Item1.enabled && pair.Item2.enabled && pair.Item1.gameObject.activeInHierarchy && pair.Item2.gameObject.activeInHierarchy)
                    Send(pair, "OnTriggerExit");
            touching = now;
        }

        static void Send((Collider a, Collider b) pair, string message)
        {
            Deliver(pair.a, pair.b, message);
            if (pair.a && pair.b) Deliver(pair.b, pair.a, message);
        }

        static void Deliver(Collider self, Collider other, string message)
        {
            if (!self || !other) return;
            var targets = new List<GameObject> { self.gameObject };
            var rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject) targets.Add(rb.gameObject);
            foreach (var go in targets)
                foreach (var mb in go.GetComponents<MonoBehaviour>())
                    if (mb && other) Engine.Call(mb, message, other);
        }
    }
}
