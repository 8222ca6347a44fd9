// Stand-in for Unity's Rigidbody and CharacterController (engine not available here), plain: a Rigidbody moves by
// its velocity and gravity; a CharacterController moves its transform, stands on the colliders under it and stops at
// the solid ones in its way.
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        [SerializeField] float m_Mass = 1f;
        [SerializeField] float m_Drag;
        [SerializeField] float m_AngularDrag = 0.05f;
        [SerializeField] bool m_UseGravity = true;
        [SerializeField] bool m_IsKinematic;
        [SerializeField] RigidbodyConstraints m_Constraints;

        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get => m_Mass; set => m_Mass = Mathf.Max(1e-7f, value); }
        public float drag { get => m_Drag; set => m_Drag = value; }
        public float angularDrag { get => m_AngularDrag; set => m_AngularDrag = value; }
        public bool useGravity { get => m_UseGravity; set => m_UseGravity = value; }
        public bool isKinematic { get => m_IsKinematic; set => m_IsKinematic = value; }
        public RigidbodyConstraints constraints { get => m_Constraints; set => m_Constraints = value; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }
        public bool detectCollisions { get; set; } = true;
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (m_IsKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: velocity += force / m_Mass * Time.fixedDeltaTime; break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force / m_Mass; break;
                case ForceMode.VelocityChange: velocity += force; break;
            }
        }
        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddForce(new Vector3(x, y, z), mode);

        /// <summary>
        /// The body moves straight along its velocity and passes through any collider in its way,
        /// unlike Unity, where contacts stop the body and push it apart.
        /// </summary>
        internal void Integrate(float dt)
        {
            if (m_IsKinematic) return;
            var v = velocity;
            if (m_UseGravity) v += Physics.gravity * dt;
            v *= 1f / (1f + m_Drag * dt);
            if ((m_Constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
            if ((m_Constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
            if ((m_Constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
            velocity = v;
            transform.position += v * dt;
            var w = angularVelocity * (1f / (1f + m_AngularDrag * dt));
            if ((m_Constraints & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0;
            if ((m_Constraints & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0;
            if ((m_Constraints & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0;
            angularVelocity = w;
            if (w.sqrMagnitude > 0) transform.rotation = Quaternion.AngleAxis(w.magnitude * Mathf.Rad2Deg * dt, w.normalized) * transform.rotation;
        }
    }

    public class CharacterController : Collider
    {
        [SerializeField] Vector3 m_Center = Vector3.zero;
        [SerializeField] float m_Height = 2f;
        [SerializeField] float m_Radius = 0.5f;
        [SerializeField] float m_SlopeLimit = 45f;
        [SerializeField] float m_StepOffset = 0.3f;
        [SerializeField] float m_SkinWidth = 0.08f;

        public Vector3 center { get => m_Center; set => m_Center = value; }
        public float height { get => m_Height; set => m_Height = value; }
        public float radius { get => m_Radius; set => m_Radius = value; }
        /// <summary>
        /// Move never reads slopeLimit, so slopes of any steepness are climbed. The step and skin
        /// widths have no public properties in this stub, unlike Unity's stepOffset and skinWidth.
        /// </summary>
        public float slopeLimit { get => m_SlopeLimit; set => m_SlopeLimit = value; }
        public bool detectCollisions { get; set; } = true;
        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }
        public CollisionFlags collisionFlags { get; private set; }

        internal override Bounds LocalBox() => new Bounds(m_Center, new Vector3(m_Radius * 2, Mathf.Max(m_Height, m_Radius * 2), m_Radius * 2));

        public CollisionFlags Move(Vector3 motion)
        {
            var start = transform.position;
            var target = start + motion;
            isGrounded = false;
            collisionFlags = CollisionFlags.None;
            // A blocked move drops all horizontal motion instead of sliding along the wall as
            // Unity's controller does. Upward motion is never stopped, so the Above flag is never
            // set.
            if (Blocked(motion))
            {
                target.x = start.x;
                target.z = start.z;
                collisionFlags = CollisionFlags.Sides;
            }
            if (motion.y <= 0 && GroundUnder(target, -motion.y, out float groundY))
            {
                float footOffset = m_Center.y * transform.lossyScale.y - m_Height * transform.lossyScale.y / 2f;
                if (target.y + footOffset <= groundY + m_SkinWidth)
                {
                    target.y = groundY - footOffset;
                    isGrounded = true;
                    collisionFlags |= CollisionFlags.Below;
                }
            }
            transform.position = target;
            velocity = Time.deltaTime > 0 ? (target - start) / Time.deltaTime : Vector3.zero;
            return collisionFlags;
        }

        bool Solid(Collider c) => c != this && !c.isTrigger && !c.transform.IsChildOf(transform) && !Physics.GetIgnoreLayerCollision(gameObject.layer, c.gameObject.layer);

        /// <summary>Whether the horizontal motion takes the body, above its step height, into a solid collider it was not in.</summary>
        bool Blocked(Vector3 motion)
        {
            // Only the box at the end of the move is tested and the path is not swept. A move long
            // enough to pass a thin collider therefore goes through it, unlike Unity's swept
            // capsule.
            if (motion.x == 0 && motion.z == 0) return false;
            var body = bounds;
            body.SetMinMax(body.min + new Vector3(0, m_StepOffset, 0), body.max);
            var moved = new Bounds(body.center + new Vector3(motion.x, 0, motion.z), body.size);
            return Physics.LiveColliders().Any(c => Solid(c) && c.bounds is var b && b.Intersects(moved) && !b.Intersects(body));
        }

        /// <summary>The top of the highest solid collider under the feet, within the step height and the fall.</summary>
        bool GroundUnder(Vector3 pos, float fall, out float groundY)
        {
            groundY = float.NegativeInfinity;
            float footOffset = m_Center.y * transform.lossyScale.y - m_Height * transform.lossyScale.y / 2f;
            float feet = pos.y + footOffset;
            foreach (var c in Physics.LiveColliders())
            {
                if (!Solid(c)) continue;
                var b = c.bounds;
                if (pos.x < b.min.x - m_Radius || pos.x > b.max.x + m_Radius || pos.z < b.min.z - m_Radius || pos.z > b.max.z + m_Radius) continue;
                float top = b.max.y;
                if (top <= feet + m_StepOffset + fall + 1e-4f && top >= feet - m_SkinWidth - 0.05f && top > groundY) groundY = top;
            }
            return groundY > float.NegativeInfinity;
        }
    }
}
