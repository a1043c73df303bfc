// Stand-in for Unity 4 physics, plain: axis-aligned box colliders, rigidbody velocity, raycasts, overlap and contact messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, VelocityChange = 2 }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeAll = 126
    }

    public class Collider : Component
    {
        public bool isTrigger { get; set; }

        internal Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parentField) { Rigidbody r = t.GetComponent<Rigidbody>(); if (r != null) return r; }
                return null;
            }
        }

        // World box: a unit cube around the position, scaled by the lossy scale (rotation ignored).
        internal virtual void Box(out Vector3 min, out Vector3 max) { Box(Vector3.zero, Vector3.one, out min, out max); }

        internal void Box(Vector3 center, Vector3 size, out Vector3 min, out Vector3 max)
        {
            Vector3 s = transform.lossyScale, c = transform.position + Vector3.Scale(s, center);
            Vector3 e = new Vector3(Math.Abs(s.x * size.x), Math.Abs(s.y * size.y), Math.Abs(s.z * size.z)) * 0.5f;
            min = c - e; max = c + e;
        }

        internal bool Live { get { return !destroyed && go.activeInHierarchy; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override void Box(out Vector3 min, out Vector3 max) { Box(center, size, out min, out max); }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public float mass { get; set; } = 1f;
        public RigidbodyConstraints constraints { get; set; }

        public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z), ForceMode.Force); }
        public void AddForce(Vector3 force, ForceMode mode)
        {
            velocity += mode == ForceMode.Force ? force * (Time.fixedDeltaTime / (mass > 0f ? mass : 1f)) : force;
        }

        // Torque is not simulated: the force acts on the centre.
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode) { AddForce(force, mode); }

        // Pushes away from the explosion, falling off linearly to zero at the radius.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            Vector3 d = transform.position - explosionPosition;
            float dist = d.magnitude;
            if (explosionRadius > 0f && dist > explosionRadius) return;
            float f = explosionRadius > 0f ? explosionForce * (1f - dist / explosionRadius) : explosionForce;
            AddForce((dist > 1e-5f ? d / dist : Vector3.up) * f, ForceMode.Force);
        }

        internal bool Live { get { return !destroyed && go.activeInHierarchy; } }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
    }

    public static class Physics
    {
        const float Gravity = -9.81f, Touch = 0.01f, GroundFriction = 3f;
        const int DefaultRaycastLayers = ~(1 << 2);
        static HashSet<long> contacts = new HashSet<long>();

        internal static void Clear() { contacts.Clear(); }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
        {
            return Raycast(origin, direction, out hitInfo, distance, DefaultRaycastLayers);
        }

        // Nearest collider box hit by the ray (slab test); a box around the origin is not hit. Triggers count (Unity 4).
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero) return false;
            float best = distance;
            bool any = false;
            foreach (Collider c in EngineHost.colliders)
            {
                if (!c.Live || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                c.Box(out Vector3 min, out Vector3 max);
                if (!Slab(origin, dir, min, max, out float t) || t > best) continue;
                best = t; any = true;
                hitInfo = new RaycastHit { collider = c, point = origin + dir * t };
            }
            return any;
        }

        static bool Slab(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float tEnter)
        {
            float t0 = float.NegativeInfinity, t1 = float.PositiveInfinity;
            float[] oo = { o.x, o.y, o.z }, dd = { d.x, d.y, d.z }, lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(dd[i]) < 1e-8f) { if (oo[i] < lo[i] || oo[i] > hi[i]) { tEnter = 0; return false; } continue; }
                float a = (lo[i] - oo[i]) / dd[i], b = (hi[i] - oo[i]) / dd[i];
                t0 = Math.Max(t0, Math.Min(a, b)); t1 = Math.Min(t1, Math.Max(a, b));
            }
            tEnter = t0;
            return t0 <= t1 && t0 >= 0f;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            var list = new List<Collider>();
            foreach (Collider c in EngineHost.colliders)
            {
                if (!c.Live) continue;
                c.Box(out Vector3 min, out Vector3 max);
                Vector3 q = new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
                if ((q - position).sqrMagnitude <= radius * radius) list.Add(c);
            }
            return list.ToArray();
        }

        static bool Overlap(Vector3 amin, Vector3 amax, Vector3 bmin, Vector3 bmax, float slack)
        {
            return amin.x <= bmax.x + slack && bmin.x <= amax.x + slack && amin.y <= bmax.y + slack && bmin.y <= amax.y + slack
                && amin.z <= bmax.z + slack && bmin.z <= amax.z + slack;
        }

        // One fixed step: gravity and velocity move the bodies, bodies land on static boxes, then new contacts send messages.
        internal static void Step(float dt)
        {
            foreach (Rigidbody rb in EngineHost.bodies.ToArray())
            {
                if (!rb.Live) continue;
                RigidbodyConstraints k = rb.constraints;
                Vector3 v = rb.velocity;
                // Gravity acts on every live body in this stub, which has no useGravity or
                // isKinematic; in Unity either of these can switch gravity off.
                v.y += Gravity * dt;
                if ((k & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
                if ((k & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
                if ((k & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
                rb.velocity = v;
                if (v == Vector3.zero) continue;
                rb.transform.position += v * dt;
                // Only downward motion is resolved, and only against static boxes. Sideways or
                // upward moves and hits between two bodies pass straight through, where Unity's
                // solver would push the colliders apart.
                if (v.y < 0f) Land(rb, v * dt, dt);
            }
            Contacts();
        }

        // A falling body that was above a static non-trigger box rests on its top and slides to a stop.
        static void Land(Rigidbody rb, Vector3 moved, float dt)
        {
            float lift = 0f;
            foreach (Collider own in EngineHost.colliders)
            {
                if (!own.Live || own.isTrigger || own.attachedRigidbody != rb) continue;
                own.Box(out Vector3 amin, out Vector3 amax);
                foreach (Collider s in EngineHost.colliders)
                {
                    if (!s.Live || s.isTrigger || s.attachedRigidbody != null) continue;
                    s.Box(out Vector3 bmin, out Vector3 bmax);
                    if (Overlap(amin, amax, bmin, bmax, 0f) && amin.y - moved.y >= bmax.y - Touch) lift = Math.Max(lift, bmax.y - amin.y);
                }
            }
            if (lift <= 0f) return;
            rb.transform.position += new Vector3(0f, lift, 0f);
            // A fixed damping replaces Unity's physic-material friction. At dt 0.02 each grounded
            // step scales velocity by 1 - 3 * 0.02 = 0.94, and velocity becomes zero once its
            // squared length drops under 0.01.
            Vector3 v = rb.velocity * Math.Max(0f, 1f - GroundFriction * dt);
            v.y = 0f;
            rb.velocity = v.sqrMagnitude < 0.01f ? Vector3.zero : v;
        }

        static void Contacts()
        {
            var live = new List<Collider>();
            var boxes = new List<(Vector3, Vector3, Rigidbody)>();
            foreach (Collider c in EngineHost.colliders)
                if (c.Live) { c.Box(out Vector3 min, out Vector3 max); live.Add(c); boxes.Add((min, max, c.attachedRigidbody)); }
            var now = new HashSet<long>();
            var started = new List<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    var (amin, amax, ar) = boxes[i];
                    var (bmin, bmax, br) = boxes[j];
                    if ((ar == null && br == null) || (ar != null && ReferenceEquals(ar, br))) continue;
                    if (!Overlap(amin, amax, bmin, bmax, Touch)) continue;
                    Collider a = live[i], b = live[j];
                    long key = a.id < b.id ? ((long)a.id << 32) | (uint)b.id : ((long)b.id << 32) | (uint)a.id;
                    now.Add(key);
                    if (!contacts.Contains(key)) started.Add((a, b));
                }
            // Only entry messages are sent. A pair that separates gets no OnCollisionExit or
            // OnTriggerExit, and a lasting pair gets no Stay message, unlike Unity.
            contacts = now;
            foreach (var (a, b) in started)
            {
                if (!a.Live || !b.Live) continue;
                if (a.isTrigger || b.isTrigger) { Notify(a, "OnTriggerEnter", b); Notify(b, "OnTriggerEnter", a); }
                else
                {
                    a.Box(out Vector3 amin, out Vector3 amax);
                    b.Box(out Vector3 bmin, out Vector3 bmax);
                    Vector3 lo = new Vector3(Math.Max(amin.x, bmin.x), Math.Max(amin.y, bmin.y), Math.Max(amin.z, bmin.z));
                    Vector3 hi = new Vector3(Math.Min(amax.x, bmax.x), Math.Min(amax.y, bmax.y), Math.Min(amax.z, bmax.z));
                    // Each collision carries a single contact point at the centre of the boxes'
                    // overlap, whereas Unity reports the contact points found by its solver.
                    var cp = new[] { new ContactPoint { point = (lo + hi) * 0.5f } };
                    Notify(a, "OnCollisionEnter", new Collision { collider = b, contacts = cp });
                    Notify(b, "OnCollisionEnter", new Collision { collider = a, contacts = cp });
                }
            }
        }

        // Unity sends contact messages to the collider's object and to its rigidbody's object.
        static void Notify(Collider self, string message, object arg)
        {
            self.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            Rigidbody rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject) rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }
    }
}
