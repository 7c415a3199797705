// Stand-in for the Unity engine: colliders, rigidbodies, joints and the Physics queries.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    [Serializable]
    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) { return m.value; }
        public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
    }

    public struct RaycastHit
    {
        /// <summary>
        /// Only the collider, distance, point and normal are kept in this stub; Unity's RaycastHit
        /// also gives the hit's transform, rigidbody and more.
        /// </summary>
        public Collider collider { get; internal set; }
        public float distance { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        /// <summary>The world-space box around the collider.</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 c; Vector3 half;
                LocalBox(out c, out half);
                Bounds b = new Bounds(transform.TransformPoint(c), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(c + Vector3.Scale(half, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
                return b;
            }
        }
        internal virtual void LocalBox(out Vector3 center, out Vector3 halfSize) { center = Vector3.zero; halfSize = Vector3.zero; }
        internal bool Live { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }

        /// <summary>Where a ray first meets the collider, in world distance; a ray that starts inside meets nothing, as in Unity.</summary>
        internal virtual bool Intersect(Ray ray, float maxDistance, out float distance, out Vector3 normal)
        {
            Vector3 c; Vector3 half;
            LocalBox(out c, out half);
            Vector3 o = transform.InverseTransformPoint(ray.origin) - c;
            Vector3 d = transform.InverseTransformVector(ray.direction);
            distance = 0f; normal = Vector3.zero;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity; int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f) { if (o[i] < -half[i] || o[i] > half[i]) return false; continue; }
                float t1 = (-half[i] - o[i]) / d[i], t2 = (half[i] - o[i]) / d[i];
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                if (t1 > tmin) { tmin = t1; axis = i; }
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            if (tmin < 0f || tmin > maxDistance || axis < 0) return false;
            distance = tmin;
            Vector3 n = Vector3.zero; n[axis] = d[axis] > 0 ? -1f : 1f;
            normal = transform.TransformDirection(n).normalized;
            return true;
        }

        /// <summary>The point of the collider closest to p (p itself when inside).</summary>
        internal Vector3 ClosestPoint(Vector3 p)
        {
            Vector3 c; Vector3 half;
            LocalBox(out c, out half);
            Vector3 local = transform.InverseTransformPoint(p) - c;
            return transform.TransformPoint(c + Vector3.Max(-half, Vector3.Min(half, local)));
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override void LocalBox(out Vector3 c, out Vector3 half) { c = center; half = size * 0.5f; }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override void LocalBox(out Vector3 c, out Vector3 half) { c = center; half = Vector3.one * radius; }
        float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
        internal override bool Intersect(Ray ray, float maxDistance, out float distance, out Vector3 normal)
        {
            Vector3 w = transform.TransformPoint(center), oc = ray.origin - w;
            float r = WorldRadius, b = Vector3.Dot(oc, ray.direction), cc = oc.sqrMagnitude - r * r, disc = b * b - cc;
            distance = 0f; normal = Vector3.zero;
            if (cc <= 0f || disc < 0f) return false;
            distance = -b - (float)Math.Sqrt(disc);
            if (distance < 0f || distance > maxDistance) return false;
            normal = (ray.GetPoint(distance) - w).normalized;
            return true;
        }
    }

    /// <summary>Moves with its velocity and turns with its angular velocity at each fixed step unless kinematic; forces change
    /// the velocity (there is no gravity and there are no contacts in the stand-in).</summary>
    public class Rigidbody : Component
    {
        public bool isKinematic;
        public float mass = 1f;
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            velocity += mode == ForceMode.Force ? force / mass * Time.fixedDeltaTime : mode == ForceMode.Acceleration ? force * Time.fixedDeltaTime
                : mode == ForceMode.Impulse ? force / mass : force;
        }
        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) { AddForce(transform.TransformDirection(force), mode); }
        /// <summary>
        /// The rotation is set on the transform at once in this stub; in Unity, MoveRotation takes
        /// effect in the next physics step.
        /// </summary>
        public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
        internal void Step(float dt)
        {
            if (isKinematic || !gameObject.activeInHierarchy) return;
            transform.position += velocity * dt;
            // Angular velocity is neither damped nor capped in this stub; a Unity body's default
            // angular drag slows the spin and its maximum angular velocity caps it.
            if (angularVelocity.sqrMagnitude > 0f) transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
        }
    }

    [Serializable]
    public struct JointMotor
    {
        public float targetVelocity;
    }

    /// <summary>With its motor on, turns its body about its axis at the motor's target velocity (degrees a second).</summary>
    public class HingeJoint : Component
    {
        public JointMotor motor;
        public bool useMotor;
        public Vector3 axis = Vector3.right;
        [NonSerialized] float current;
        public float velocity { get { return current; } }
        internal void Step(float dt)
        {
            Rigidbody body = GetComponent<Rigidbody>();
            // The motor reaches its target velocity at once here, whatever the body's mass; in
            // Unity the motor accelerates toward it only as far as its force allows.
            current = useMotor && body != null && !body.isKinematic && gameObject.activeInHierarchy ? motor.targetVelocity : 0f;
            if (current != 0f) transform.Rotate(axis, current * dt);
        }
    }

    /// <summary>Raycasts and overlaps against the live colliders in world space, with layer masks and trigger rules;
    /// after each fixed step, trigger enter and exit messages between overlapping colliders.</summary>
    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public static bool queriesHitTriggers = true;

        static IEnumerable<Collider> Candidates(int layerMask, QueryTriggerInteraction q)
        {
            bool triggers = q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
                if (c.Live && (layerMask & (1 << c.gameObject.layer)) != 0 && (triggers || !c.isTrigger)) yield return c;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in Candidates(layerMask, q))
                if (c.Intersect(ray, maxDistance, out float d, out Vector3 n)) hits.Add(new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d), normal = n });
            return hits.ToArray();
        }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        { return RaycastAll(new Ray(origin, direction), maxDistance, layerMask, q); }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask, q);
            hitInfo = hits.OrderBy(h => h.distance).FirstOrDefault();
            return hits.Length > 0;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        { return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask, q); }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            // A sphere collider is tested by its enclosing cube here, because ClosestPoint uses
            // LocalBox, so a position near a corner of that cube counts as overlapping; Unity
            // tests the sphere itself.
            return Candidates(layerMask, q).Where(c => (c.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();
        }

        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void ClearContacts() { touching.Clear(); }

        internal static void Step(float dt)
        {
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>()) body.Step(dt);
            foreach (HingeJoint joint in Object.FindObjectsOfType<HingeJoint>()) joint.Step(dt);
            SendTriggerMessages();
        }

        // Pairs where at least one collider is a trigger and their world boxes overlap.
        internal static void SendTriggerMessages()
        {
            // No rigidbody is needed for these messages in this stub; in Unity a trigger message
            // needs a Rigidbody on at least one of the two colliders.
            Collider[] all = Object.FindObjectsOfType<Collider>().Where(c => c.Live).ToArray();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                    if ((all[i].isTrigger || all[j].isTrigger) && all[i].bounds.Intersects(all[j].bounds))
                        now.Add(all[i].GetInstanceID() < all[j].GetInstanceID() ? (all[i], all[j]) : (all[j], all[i]));
            foreach (var pair in now.Where(p => !touching.Contains(p)).ToArray()) Send(pair, "OnTriggerEnter");
            foreach (var pair in touching.Where(p => !now.Contains(p)).ToArray()) Send(pair, "OnTriggerExit");
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Send((Collider a, Collider b) pair, string message)
        {
            if (pair.a != null) pair.a.gameObject.SendMessage(message, pair.b, SendMessageOptions.DontRequireReceiver);
            if (pair.b != null) pair.b.gameObject.SendMessage(message, pair.a, SendMessageOptions.DontRequireReceiver);
        }
    }
}
