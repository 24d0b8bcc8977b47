// Stand-in for UnityEngine.Physics and RaycastHit (Unity engine): plain queries over the active scene's
// colliders (spheres as spheres, boxes and capsules by their world bounds), honouring layer masks; queries
// hit triggers, as with Unity's default "Queries Hit Triggers". Each fixed step (after FixedUpdate) wheels
// hold up and push their bodies, character motors move, rigidbodies fall and move (see Rigidbody), then trigger and
// collision messages are sent for pairs of colliders whose shapes begin, go on or stop overlapping. A collider
// disabled or deactivated leaves its contacts at once, with no Exit (as Unity sends none), so once enabled
// again the next step sends Enter anew. A collision pair needs a non-kinematic body that is awake, so a sleeping
// body resting on the ground makes no contact with it until an awake body touches it or it is woken, as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;
using KinematicCharacterController;

namespace UnityEngine
{
    public struct RaycastHit
    {
        private readonly Collider _collider;

        internal RaycastHit(Collider collider, Vector3 point, Vector3 normal, float distance)
        {
            _collider = collider;
            this.point = point;
            this.normal = normal;
            this.distance = distance;
        }

        public Vector3 point { get; }
        public Vector3 normal { get; }
        public float distance { get; }
        public Transform transform => _collider == null ? null : _collider.transform;
        internal Collider Collider => _collider;
    }

    public static class Physics
    {
        internal const int DefaultRaycastLayers = ~(1 << 2); // all but "Ignore Raycast"

        // Pairs now touching, keyed by the two colliders' instance ids (lower first).
        private static readonly Dictionary<(int, int), Contact> _contacts = new Dictionary<(int, int), Contact>();

        private sealed class Contact
        {
            public Collider A, B;
            public Rigidbody BodyA, BodyB;
            public bool Trigger;
        }

        public static Vector3 gravity => new Vector3(0f, -9.81f, 0f);

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void RegisterHooks()
        {
            EngineLoop.PhysicsStep += Simulate;
            EngineLoop.Reset += () =>
            {
                _contacts.Clear();
                LayerMask.ResetNames();
            };
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo,
            float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
            => Cast(origin, direction, 0f, maxDistance, layerMask, true, null, out hitInfo);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
            => Cast(ray.origin, ray.direction, 0f, maxDistance, layerMask, true, null, out hitInfo);

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo,
            float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
            => Cast(origin, direction, radius, maxDistance, layerMask, true, null, out hitInfo);

        public static bool CheckSphere(Vector3 position, float radius, int layerMask)
        {
            foreach (Collider c in Colliders(layerMask, true))
            {
                if (c.GetShape(out PhysicsShape s) && s.OverlapsSphere(position, radius)) return true;
            }
            return false;
        }

        private static IEnumerable<Collider> Colliders(int layerMask, bool triggers)
            => Object.FindObjectsByType<Collider>(FindObjectsSortMode.None)
                .Where(c => c.enabled && (triggers || !c.isTrigger) && (layerMask & (1 << c.gameObject.layer)) != 0);

        // Nearest hit of a ray, or of a sphere of the given radius swept along it, within maxDistance.
        internal static bool Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask,
            bool triggers, Func<Collider, bool> skip, out RaycastHit hitInfo)
        {
            hitInfo = default;
            float length = direction.magnitude;
            if (length < 1e-6f) return false;
            Vector3 d = direction / length;
            bool found = false;
            foreach (Collider c in Colliders(layerMask, triggers))
            {
                if (skip != null && skip(c)) continue;
                if (!c.GetShape(out PhysicsShape s) || !s.Ray(origin, d, radius, out float t, out Vector3 n)) continue;
                if (t > maxDistance || (found && t >= hitInfo.distance)) continue;
                Vector3 center = origin + d * t;
                hitInfo = new RaycastHit(c, radius > 0f ? s.ClosestPoint(center) : center, n, t);
                found = true;
            }
            return found;
        }

        private static void Simulate(float dt)
        {
            foreach (WheelCollider wheel in Object.FindObjectsByType<WheelCollider>(FindObjectsSortMode.None))
            {
                if (wheel.enabled) wheel.Step(dt);
            }
            KinematicCharacterMotor.StepAll(dt);
            foreach (Rigidbody body in Object.FindObjectsByType<Rigidbody>(FindObjectsSortMode.None)) body.Step(dt);
            UpdateContacts();
        }

        // Unity's pair rules: colliders of one body never touch; a trigger pair needs a rigidbody, a
        // collision pair a non-kinematic one that is awake.
        private static void UpdateContacts()
        {
            var colliders = new List<(Collider c, PhysicsShape s, Rigidbody body)>();
            foreach (Collider c in Object.FindObjectsByType<Collider>(FindObjectsSortMode.None))
            {
                if (c.enabled && c.GetShape(out PhysicsShape s)) colliders.Add((c, s, c.Body));
            }
            colliders.Sort((x, y) => x.c.GetInstanceID().CompareTo(y.c.GetInstanceID()));

            var now = new Dictionary<(int, int), Contact>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var (a, sa, ra) = colliders[i];
                    var (b, sb, rb) = colliders[j];
                    if (ra == rb) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    bool dynamic = (ra != null && !ra.isKinematic && !ra.Sleeping) || (rb != null && !rb.isKinematic && !rb.Sleeping);
                    if ((!trigger && !dynamic) || !sa.Overlaps(sb)) continue;
                    now[(a.GetInstanceID(), b.GetInstanceID())] = new Contact { A = a, B = b, BodyA = ra, BodyB = rb, Trigger = trigger };
                }
            }

            foreach (var pair in _contacts.ToList())
            {
                if (now.TryGetValue(pair.Key, out Contact c) && c.Trigger == pair.Value.Trigger) continue;
                _contacts.Remove(pair.Key);
                Send(pair.Value, "Exit");
            }
            foreach (var pair in now)
            {
                bool stay = _contacts.ContainsKey(pair.Key);
                _contacts[pair.Key] = pair.Value;
                Send(pair.Value, stay ? "Stay" : "Enter");
            }
        }

        // Called when a collider is disabled or its object deactivated.
        internal static void LeaveContacts(Collider collider)
        {
            int id = collider.GetInstanceID();
            foreach (var key in _contacts.Keys.Where(k => k.Item1 == id || k.Item2 == id).ToList()) _contacts.Remove(key);
        }

        private static void Send(Contact c, string phase)
        {
            string message = (c.Trigger ? "OnTrigger" : "OnCollision") + phase;
            SendTo(c.A, c.BodyA, message, c.Trigger ? c.B : (object)new Collision(c.B, c.BodyB));
            SendTo(c.B, c.BodyB, message, c.Trigger ? c.A : (object)new Collision(c.A, c.BodyA));
        }

        private static void SendTo(Collider self, Rigidbody body, string message, object other)
        {
            if (self == null) return; // a destroyed collider's side hears nothing
            GameObject go = self.gameObject;
            if (go != null) EngineLoop.SendToGameObject(go, message, other);
            if (body != null && body.gameObject != go) EngineLoop.SendToGameObject(body.gameObject, message, other);
        }
    }
}
