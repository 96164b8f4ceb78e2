// Stand-in for the Unity engine: plain physics, every collider an axis-aligned box. No engine code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody>() != null)
                        return t.GetComponent<Rigidbody>();
                return null;
            }
        }

        internal virtual Vector3 HalfSize => Vector3.zero;

        internal virtual Vector3 Center => transform.position;

        internal Vector3 Min => Center - HalfSize;

        internal Vector3 Max => Center + HalfSize;

        internal static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Vector3 HalfSize => Abs(Vector3.Scale(transform.lossyScale, size)) / 2;

        internal override Vector3 Center => transform.position + Vector3.Scale(transform.lossyScale, center);
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        internal override Vector3 HalfSize
        {
            get
            {
                Vector3 s = Abs(transform.lossyScale);
                return Vector3.one * radius * Math.Max(s.x, Math.Max(s.y, s.z));
            }
        }
    }

    public class CharacterController : Collider
    {
        public float radius = 0.5f;
        public float height = 2;
        bool grounded;

        public bool isGrounded => grounded;

        internal override Vector3 HalfSize => Abs(Vector3.Scale(transform.lossyScale, new Vector3(radius, height / 2, radius)));

        /// <summary>
        /// Unity's controller climbs steps up to its step offset, respects a slope limit and
        /// returns collision flags. Here, overlaps are only resolved by the shortest axis push-out,
        /// and nothing is returned.
        /// </summary>
        public void Move(Vector3 motion)
        {
            transform.position += motion;
            grounded = false;
            foreach (Collider other in Physics.Touching(this))
            {
                Vector3 push = Physics.PushOut(this, other);
                transform.position += push;
                grounded |= push.y > 0;
                var hit = new ControllerColliderHit { collider = other, moveDirection = motion.normalized };
                Host.Send(gameObject, "OnControllerColliderHit", hit);
            }
        }
    }

    public class ControllerColliderHit
    {
        public Collider collider;
        public Vector3 moveDirection;
        public Transform transform => collider.transform;
        public GameObject gameObject => collider.gameObject;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public float mass = 1;

        public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);

        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (mode == ForceMode.Force || mode == ForceMode.Impulse)
                force /= mass;
            if (mode == ForceMode.Force || mode == ForceMode.Acceleration)
                force *= Time.fixedDeltaTime;
            velocity += force;
        }

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
        {
            Vector3 away = transform.position - explosionPosition;
            float falloff = explosionRadius > 0 ? Math.Max(0, 1 - away.magnitude / explosionRadius) : 1;
            // Unity shifts the apparent explosion point down by upwardsModifier. This stub instead
            // adds the modifier straight to the unit direction away from the blast, and it gives
            // the body no spin.
            AddForce((away.normalized + Vector3.up * upwardsModifier) * explosionForce * falloff, mode);
        }

        internal void Step()
        {
            if (isKinematic)
                return;
            // Gravity here always applies to a non-kinematic body. There is no useGravity flag,
            // drag or angular motion as on Unity's Rigidbody.
            velocity += Vector3.up * -9.81f * Time.fixedDeltaTime;
            transform.position += velocity * Time.fixedDeltaTime;
            bool resting = false;
            foreach (Collider own in gameObject.components.OfType<Collider>().ToList())
                foreach (Collider other in Physics.Touching(own))
                {
                    Vector3 push = Physics.PushOut(own, other);
                    transform.position += push;
                    resting |= push.y > 0;
                    Vector3 n = push.normalized;
                    float into = Vector3.Dot(velocity, n);
                    if (into < 0)
                        velocity -= n * into;
                }
            // Friction of what it rests on (Unity's default 0.6) slows the slide along the ground; a ball rolls on.
            if (resting && GetComponent<SphereCollider>() == null)
            {
                var slide = new Vector3(velocity.x, 0, velocity.z);
                velocity += Vector3.MoveTowards(slide, Vector3.zero, 0.6f * 9.81f * Time.fixedDeltaTime) - slide;
            }
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;

        public Transform transform => collider == null ? null : collider.attachedRigidbody != null ? collider.attachedRigidbody.transform : collider.transform;
    }

    public static class Physics
    {
        internal static IEnumerable<Collider> All() =>
            Host.Live<Collider>().Where(c => c.enabled && !c.destroyed).ToList();

        static bool Overlap(Collider a, Collider b)
        {
            Vector3 amin = a.Min, amax = a.Max, bmin = b.Min, bmax = b.Max;
            return amin.x < bmax.x && bmin.x < amax.x && amin.y < bmax.y && bmin.y < amax.y && amin.z < bmax.z && bmin.z < amax.z;
        }

        // The solid colliders a collider overlaps, leaving out its own object and those below it.
        internal static List<Collider> Touching(Collider self) =>
            All().Where(c => !c.isTrigger && !self.isTrigger && !IsWithin(c.transform, self.transform) && Overlap(self, c)).ToList();

        static bool IsWithin(Transform t, Transform root)
        {
            for (; t != null; t = t.parent)
                if (t == root)
                    return true;
            return false;
        }

        // The shortest move that takes a out of b.
        internal static Vector3 PushOut(Collider a, Collider b)
        {
            Vector3 amin = a.Min, amax = a.Max, bmin = b.Min, bmax = b.Max;
            float[] down = { bmax.x - amin.x, bmax.y - amin.y, bmax.z - amin.z };
            float[] up = { amax.x - bmin.x, amax.y - bmin.y, amax.z - bmin.z };
            int axis = 0;
            float best = float.MaxValue, sign = 1;
            for (int i = 0; i < 3; i++)
            {
                if (down[i] <= 0 || up[i] <= 0)
                    return Vector3.zero;
                if (down[i] < best) { best = down[i]; axis = i; sign = 1; }
                if (up[i] < best) { best = up[i]; axis = i; sign = -1; }
            }
            var push = new Vector3();
            if (axis == 0) push.x = sign * best;
            if (axis == 1) push.y = sign * best;
            if (axis == 2) push.z = sign * best;
            return push;
        }

        static bool Inside(Collider c, Vector3 p)
        {
            Vector3 min = c.Min, max = c.Max;
            return p.x > min.x && p.x < max.x && p.y > min.y && p.y < max.y && p.z > min.z && p.z < max.z;
        }

        // Slab test of a ray against a box; a ray that starts inside the box does not hit it.
        static bool Cast(Collider c, Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
        {
            distance = 0;
            normal = Vector3.zero;
            if (Inside(c, origin))
                return false;
            float[] o = { origin.x, origin.y, origin.z }, d = { dir.x, dir.y, dir.z };
            Vector3 minV = c.Min, maxV = c.Max;
            float[] min = { minV.x, minV.y, minV.z }, max = { maxV.x, maxV.y, maxV.z };
            float near = float.MinValue, far = float.MaxValue;
            int nearAxis = 0;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < min[i] || o[i] > max[i])
                        return false;
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > near) { near = t1; nearAxis = i; }
                far = Math.Min(far, t2);
            }
            if (near > far || near < 0)
                return false;
            distance = near;
            float[] n = new float[3];
            n[nearAxis] = d[nearAxis] > 0 ? -1 : 1;
            normal = new Vector3(n[0], n[1], n[2]);
            return true;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            float best = maxDistance;
            bool found = false;
            foreach (Collider c in All())
                if (Cast(c, origin, dir, out float distance, out Vector3 normal) && distance <= best)
                {
                    best = distance;
                    found = true;
                    hitInfo = new RaycastHit { point = origin + dir * distance, normal = normal, distance = distance, collider = c };
                }
            return found;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) =>
            Raycast(origin, direction, out hitInfo, float.PositiveInfinity);

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) =>
            Raycast(origin, direction, out RaycastHit hit, maxDistance);

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo) =>
            Raycast(start, end - start, out hitInfo, Vector3.Distance(start, end));

        public static Collider[] OverlapSphere(Vector3 position, float radius) =>
            All().Where(c =>
            {
                Vector3 min = c.Min, max = c.Max;
                var closest = new Vector3(Math.Clamp(position.x, min.x, max.x), Math.Clamp(position.y, min.y, max.y), Math.Clamp(position.z, min.z, max.z));
                return Vector3.Distance(closest, position) <= radius;
            }).ToArray();

        // One fixed step: bodies move, then triggers report the colliders that newly overlap them.
        internal static void Step()
        {
            foreach (Rigidbody body in Host.Live<Rigidbody>())
                if (!body.destroyed)
                    body.Step();
            var now = new HashSet<(Collider, Collider)>();
            List<Collider> all = All().ToList();
            // This step sends only OnTriggerEnter, never OnTriggerStay, OnTriggerExit or
            // OnCollisionEnter as Unity does.
            foreach (Collider trigger in all.Where(c => c.isTrigger))
                foreach (Collider other in all)
                    if (other != trigger && (other is CharacterController || other.attachedRigidbody != null) && Overlap(trigger, other))
                    {
                        now.Add((trigger, other));
                        if (!Host.triggerPairs.Contains((trigger, other)))
                        {
                            Host.Send(trigger.gameObject, "OnTriggerEnter", other);
                            Host.Send(other.gameObject, "OnTriggerEnter", trigger);
                        }
                    }
            Host.triggerPairs = now;
        }
    }
}
