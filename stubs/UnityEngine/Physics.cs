// Stand-in for Unity's physics (Rigidbody, sphere and box colliders, collisions, Physics queries): bodies move by velocity and gravity each fixed step, overlapping colliders are pushed apart and get OnCollision/OnTrigger Enter/Stay/Exit, and raycasts and OverlapSphere test the collider shapes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unity's VelocityChange mode (value 2) is missing here, so it cannot be passed to AddForce or
    /// AddTorque.
    /// </summary>
    public enum ForceMode { Force = 0, Impulse = 1, Acceleration = 5 }

    public class Rigidbody : Component
    {
        Vector3 pendingAccel, pendingAngular;

        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        /// <summary>
        /// This is fixed at Unity's default of 0.05 and is read-only, unlike Unity, where
        /// angularDrag can be set.
        /// </summary>
        public float angularDrag { get; } = 0.05f;
        /// <summary>
        /// This is fixed at Unity's default of 7 and is read-only, unlike Unity, where
        /// maxAngularVelocity can be set.
        /// </summary>
        public float maxAngularVelocity { get; } = 7f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public bool detectCollisions { get; set; } = true;

        /// <summary>
        /// This property is write-only and just moves the transform, whereas Unity's
        /// Rigidbody.position can also be read.
        /// </summary>
        public Vector3 position { set { transform.position = value; } }
        /// <summary>
        /// This property is read-only, unlike Unity's Rigidbody.rotation, which can also be set.
        /// </summary>
        public Quaternion rotation { get { return transform.rotation; } }

        public void MoveRotation(Quaternion rot) { transform.rotation = rot; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { Apply(force, mode, false); }
        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) { Apply(new Vector3(x, y, z), mode, false); }
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { Apply(torque, mode, true); }
        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { Apply(transform.rotation * torque, mode, true); }
        public void AddRelativeTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddRelativeTorque(new Vector3(x, y, z), mode); }

        void Apply(Vector3 v, ForceMode mode, bool angular)
        {
            if (isKinematic) return;
            float m = mass > 0f ? mass : 1f;
            bool perMass = mode == ForceMode.Force || mode == ForceMode.Impulse;
            if (perMass) v = v / m;
            if (mode == ForceMode.Force || mode == ForceMode.Acceleration)
            {
                if (angular) pendingAngular += v; else pendingAccel += v;
            }
            else if (angular) angularVelocity += v;
            else velocity += v;
        }

        internal void Step(float dt)
        {
            if (isKinematic)
            {
                pendingAccel = pendingAngular = Vector3.zero;
                return;
            }
            velocity = velocity + (pendingAccel + (useGravity ? Physics.gravity : Vector3.zero)) * dt;
            Vector3 w = (angularVelocity + pendingAngular * dt) * Mathf.Clamp01(1f - angularDrag * dt);
            angularVelocity = Vector3.ClampMagnitude(w, maxAngularVelocity);
            pendingAccel = pendingAngular = Vector3.zero;
            Transform t = transform;
            t.position = t.position + velocity * dt;
            float speed = angularVelocity.magnitude;
            if (speed > 0f) t.rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, angularVelocity / speed) * t.rotation;
        }
    }

    /// <summary>A collider with no shape of its own is a unit box.</summary>
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody r = t.GetComponent<Rigidbody>();
                    if (r != null) return r;
                }
                return null;
            }
        }

        public Bounds bounds { get { return new Bounds(WorldCenter, WorldExtents * 2f); } }

        internal virtual Vector3 WorldExtents
        {
            get
            {
                Vector3 h = HalfSize;
                Quaternion q = transform.rotation;
                return Abs(q * new Vector3(h.x, 0f, 0f)) + Abs(q * new Vector3(0f, h.y, 0f)) + Abs(q * new Vector3(0f, 0f, h.z));
            }
        }

        internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
        internal virtual Vector3 LocalSize { get { return Vector3.one; } }
        internal Vector3 WorldCenter { get { return transform.TransformPoint(LocalCenter); } }
        internal virtual Vector3 HalfSize { get { return Abs(Vector3.Scale(LocalSize, transform.lossyScale)) * 0.5f; } }

        internal bool Live
        {
            get
            {
                if (!enabled || destroyed || !gameObject.activeInHierarchy) return false;
                Rigidbody r = attachedRigidbody;
                return r == null || r.detectCollisions;
            }
        }

        static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            return Live && RayHit(ray, maxDistance, ref hitInfo);
        }

        /// <summary>Where a ray from outside first enters the shape; a ray starting inside does not hit it.</summary>
        internal virtual bool RayHit(Ray ray, float maxDistance, ref RaycastHit hit)
        {
            Quaternion inv = Quaternion.Inverse(transform.rotation);
            Vector3 o = inv * (ray.origin - WorldCenter), d = inv * ray.direction, h = HalfSize;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-8f)
                {
                    if (Math.Abs(o[i]) > h[i]) return false;
                    continue;
                }
                float t1 = (-h[i] - o[i]) / d[i], t2 = (h[i] - o[i]) / d[i];
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                if (t1 > near) { near = t1; axis = i; }
                far = Math.Min(far, t2);
                if (near > far) return false;
            }
            if (axis < 0 || near < 0f || near > maxDistance) return false;
            hit = new RaycastHit(this, ray.GetPoint(near), near);
            return true;
        }

        /// <summary>Tests this shape against a sphere; the normal points from this shape towards the sphere.</summary>
        internal virtual bool SphereHit(Vector3 c, float r, out Vector3 normal, out float depth)
        {
            Quaternion q = transform.rotation;
            Vector3 wc = WorldCenter, h = HalfSize, l = Quaternion.Inverse(q) * (c - wc);
            Vector3 k = new Vector3(Mathf.Clamp(l.x, -h.x, h.x), Mathf.Clamp(l.y, -h.y, h.y), Mathf.Clamp(l.z, -h.z, h.z));
            if (k != l)
            {
                Vector3 d = c - (wc + q * k);
                float dist = d.magnitude;
                normal = dist > 1e-6f ? d / dist : Vector3.up;
                depth = r - dist;
                return dist <= r + 0.001f;
            }
            int axis = 0;
            for (int i = 1; i < 3; i++) if (h[i] - Math.Abs(l[i]) < h[axis] - Math.Abs(l[axis])) axis = i;
            Vector3 n = Vector3.zero;
            n[axis] = l[axis] >= 0f ? 1f : -1f;
            depth = h[axis] - Math.Abs(l[axis]) + r;
            normal = q * n;
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 LocalSize { get { return size; } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override Vector3 LocalCenter { get { return center; } }

        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            }
        }

        internal override Vector3 HalfSize { get { return Vector3.one * WorldRadius; } }
        internal override Vector3 WorldExtents { get { return HalfSize; } }

        internal override bool RayHit(Ray ray, float maxDistance, ref RaycastHit hit)
        {
            Vector3 oc = ray.origin - WorldCenter;
            float r = WorldRadius, b = Vector3.Dot(oc, ray.direction), c = oc.sqrMagnitude - r * r;
            float disc = b * b - c;
            if (c <= 0f || b > 0f || disc < 0f) return false;
            float t = -b - Mathf.Sqrt(disc);
            if (t > maxDistance) return false;
            hit = new RaycastHit(this, ray.GetPoint(t), t);
            return true;
        }

        internal override bool SphereHit(Vector3 c, float r, out Vector3 normal, out float depth)
        {
            Vector3 d = c - WorldCenter;
            float R = WorldRadius, dist = d.magnitude;
            normal = dist > 1e-6f ? d / dist : Vector3.up;
            depth = r + R - dist;
            return dist <= r + R + 0.001f;
        }
    }

    /// <summary>
    /// Only otherCollider is carried here; Unity's ContactPoint also gives point, normal,
    /// thisCollider and separation.
    /// </summary>
    public struct ContactPoint
    {
        public Collider otherCollider { get; internal set; }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public struct RaycastHit
    {
        internal RaycastHit(Collider c, Vector3 p, float d) : this()
        {
            collider = c;
            point = p;
            distance = d;
        }

        public Collider collider { get; private set; }
        public Vector3 point { get; set; }
        public float distance { get; set; }
    }

    public static class Physics
    {
        public const int AllLayers = -1;
        public const int DefaultRaycastLayers = ~4;

        class Touch
        {
            public Collider a, b;
            public bool trigger;
        }

        static Dictionary<long, Touch> touching = new Dictionary<long, Touch>();

        /// <summary>
        /// Gravity is fixed at Unity's default here, whereas Unity's Physics.gravity can be set.
        /// </summary>
        public static Vector3 gravity { get; } = new Vector3(0f, -9.81f, 0f);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(ray, distance, layerMask, out hitInfo);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(new Ray(origin, direction), distance, layerMask, out hitInfo);
        }

        static bool InMask(Collider c, int mask) { return ((1 << c.gameObject.layer) & mask) != 0; }

        static bool Cast(Ray ray, float distance, int mask, out RaycastHit best)
        {
            best = new RaycastHit();
            bool found = false;
            foreach (Collider c in Engine.All<Collider>())
            {
                RaycastHit hit = new RaycastHit();
                if (!c.Live || !InMask(c, mask) || !c.RayHit(ray, distance, ref hit)) continue;
                if (!found || hit.distance < best.distance) best = hit;
                found = true;
            }
            return found;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            var result = new List<Collider>();
            foreach (Collider c in Engine.All<Collider>())
            {
                Vector3 n;
                float d;
                if (c.Live && InMask(c, layerMask) && c.SphereHit(position, radius, out n, out d)) result.Add(c);
            }
            return result.ToArray();
        }

        /// <summary>Normal points from b towards a; depth is how far a must move along it to separate.</summary>
        static bool Overlap(Collider a, Collider b, out Vector3 n, out float depth)
        {
            if (a is SphereCollider sa) return b.SphereHit(sa.WorldCenter, sa.WorldRadius, out n, out depth);
            if (b is SphereCollider sb)
            {
                bool hit = a.SphereHit(sb.WorldCenter, sb.WorldRadius, out n, out depth);
                n = -n;
                return hit;
            }
            // Two non-sphere colliders are tested by their world axis-aligned bounds, so a rotated
            // box collides as its enclosing axis-aligned box; Unity tests the oriented boxes.
            Bounds A = a.bounds, B = b.bounds;
            Vector3 lo = Vector3.Max(A.min, B.min), hi = Vector3.Min(A.max, B.max);
            n = Vector3.zero;
            int axis = 0;
            for (int i = 0; i < 3; i++) if (hi[i] - lo[i] < hi[axis] - lo[axis]) axis = i;
            depth = hi[axis] - lo[axis];
            n[axis] = A.center[axis] >= B.center[axis] ? 1f : -1f;
            return hi.x - lo.x >= -0.001f && hi.y - lo.y >= -0.001f && hi.z - lo.z >= -0.001f;
        }

        static bool Dynamic(Rigidbody r) { return r != null && !r.isKinematic; }

        internal static void Simulate(float dt)
        {
            foreach (Rigidbody r in Engine.All<Rigidbody>())
                if (r.gameObject.activeInHierarchy) r.Step(dt);

            var cols = new List<Collider>();
            foreach (Collider c in Engine.All<Collider>()) if (c.Live) cols.Add(c);
            var bodies = new Rigidbody[cols.Count];
            var boxes = new Bounds[cols.Count];
            for (int i = 0; i < cols.Count; i++)
            {
                bodies[i] = cols[i].attachedRigidbody;
                boxes[i] = cols[i].bounds;
                boxes[i].Expand(0.002f);
            }

            var now = new Dictionary<long, Touch>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    Rigidbody ra = bodies[i], rb = bodies[j];
                    if ((ra == null && rb == null) || ra == rb) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if ((!trigger && !Dynamic(ra) && !Dynamic(rb)) || !boxes[i].Intersects(boxes[j])) continue;
                    Vector3 n;
                    float depth;
                    if (!Overlap(a, b, out n, out depth)) continue;
                    if (a.GetInstanceID() > b.GetInstanceID()) { Collider s = a; a = b; b = s; Rigidbody t = ra; ra = rb; rb = t; n = -n; }
                    now[((long)a.GetInstanceID() << 32) | (uint)b.GetInstanceID()] = new Touch { a = a, b = b, trigger = trigger };
                    if (!trigger && depth > 0f) Separate(ra, rb, n, depth);
                }

            var previous = touching;
            touching = now;
            foreach (var pair in now) Notify(pair.Value, previous.ContainsKey(pair.Key) ? "Stay" : "Enter");
            foreach (var pair in previous)
                if (!now.ContainsKey(pair.Key) && pair.Value.a.Live && pair.Value.b.Live) Notify(pair.Value, "Exit");
        }

        static void Separate(Rigidbody ra, Rigidbody rb, Vector3 n, float depth)
        {
            bool da = Dynamic(ra), db = Dynamic(rb);
            float share = da && db ? 0.5f : 1f;
            if (da) Push(ra, n, depth * share);
            if (db) Push(rb, -n, depth * share);
        }

        static void Push(Rigidbody r, Vector3 n, float amount)
        {
            // The body is moved out of the overlap, and only the part of its velocity heading into
            // the contact is removed; no friction is applied, whereas Unity's default physic
            // material applies friction at contacts.
            r.transform.position = r.transform.position + n * amount;
            float into = Vector3.Dot(r.velocity, n);
            if (into < 0f) r.velocity -= n * into;
        }

        static void Notify(Touch t, string phase)
        {
            if (t.trigger)
            {
                Send(t.a, "OnTrigger" + phase, t.b);
                Send(t.b, "OnTrigger" + phase, t.a);
                return;
            }
            Send(t.a, "OnCollision" + phase, Hit(t.b, phase));
            Send(t.b, "OnCollision" + phase, Hit(t.a, phase));
        }

        static Collision Hit(Collider other, string phase)
        {
            ContactPoint[] contacts = phase == "Exit" ? new ContactPoint[0] : new[] { new ContactPoint { otherCollider = other } };
            return new Collision { collider = other, contacts = contacts };
        }

        static void Send(Collider self, string message, object arg)
        {
            if (!Object.IsAlive(self)) return;
            self.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            Rigidbody r = self.attachedRigidbody;
            if (r != null && r.gameObject != self.gameObject) r.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }
    }
}
