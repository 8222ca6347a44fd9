// Stand-in for Unity's UnityEngine.AI navigation (engine not available here): the whole world is walkable, so a
// sample hits the given point and an agent walks straight to its destination at its speed, turning to face it.
using System;
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public int mask { get; set; }
        public bool hit { get; set; }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        /// <summary>Every point is on the navmesh: the hit is the point itself.</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition, normal = Vector3.up, distance = 0f, mask = 1, hit = true };
            return true;
        }
    }

    public sealed class NavMeshAgent : Behaviour
    {
        // Agents that woke up; each frame after Update the enabled ones take a step.
        static readonly List<NavMeshAgent> agents = new List<NavMeshAgent>();
        static NavMeshAgent()
        {
            Engine.AfterUpdate += StepAll;
            Engine.Resetting += () => agents.Clear();
        }

        public float speed { get; set; } = 3.5f;
        public float angularSpeed { get; set; } = 120f;
        public float acceleration { get; set; } = 8f;
        public float stoppingDistance { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public bool updatePosition { get; set; } = true;
        public bool updateRotation { get; set; } = true;
        public int areaMask { get; set; } = NavMesh.AllAreas;

        [NonSerialized] Vector3 target;
        [NonSerialized] bool hasTarget;
        [NonSerialized] bool stopped;
        [NonSerialized] Vector3 currentVelocity;

        void Awake() { if (!agents.Contains(this)) agents.Add(this); }

        public bool pathPending => false;
        public bool isStopped { get => stopped; set { stopped = value; if (value) currentVelocity = Vector3.zero; } }
        public Vector3 velocity { get => currentVelocity; set => currentVelocity = value; }

        public Vector3 destination
        {
            get => hasTarget ? target : transform.position;
            set => SetDestination(value);
        }

        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled) { Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh."); return false; }
            this.target = target;
            hasTarget = true;
            return true;
        }

        public void Move(Vector3 offset) { if (updatePosition) transform.position += offset; }

        static void StepAll()
        {
            agents.RemoveAll(a => a == null);
            foreach (var a in agents.ToArray())
                if (a != null && a.isActiveAndEnabled) a.Step(Time.deltaTime);
        }

        void Step(float dt)
        {
            if (!hasTarget || stopped || dt <= 0f) { if (!hasTarget || stopped) currentVelocity = Vector3.zero; return; }
            var pos = transform.position;
            var to = target - pos;
            float dist = to.magnitude;
            if (dist <= stoppingDistance || dist < 1e-4f) { currentVelocity = Vector3.zero; return; }

            // Stop at the stopping distance, not on the destination itself.
            float step = Mathf.Min(speed * dt, dist - stoppingDistance);
            var dir = to / dist;
            // Full speed at once. acceleration is never read, whereas Unity's agent speeds up at
            // that rate.
            currentVelocity = dir * speed;
            if (updatePosition) transform.position = pos + dir * step;

            var flat = new Vector3(to.x, 0f, to.z);
            if (updateRotation && flat.sqrMagnitude > 1e-8f)
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), angularSpeed * dt);
        }
    }
}
