// Stand-in for UnityEngine.Rigidbody and ForceMode (Unity engine): a body that keeps its velocities and
// is moved by them each fixed step. With useGravity (on by default) an awake body gains Physics.gravity each
// step, unless a grounded wheel holds it up; falling, it stops on the top of a non-trigger collider below its
// own non-trigger colliders. No other collision response. Position and rotation are its transform's.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public class Rigidbody : Component
    {
        private Vector3 _velocity;
        private Vector3 _angularVelocity;
        private float _mass = 1f;
        private Vector3 _inertiaTensor = Vector3.one;
        private bool _sleeping;

        internal float Mass => _mass;
        internal bool Sleeping => _sleeping;

        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        internal bool Held; // a grounded wheel holds the body up this step
        public Vector3 inertiaTensor => _inertiaTensor;

        public Vector3 linearVelocity
        {
            get => _velocity;
            set { _velocity = value; _sleeping = false; }
        }

        public Vector3 angularVelocity
        {
            get => _angularVelocity;
            set { _angularVelocity = value; _sleeping = false; }
        }

        public Vector3 position
        {
            get => transform.position;
            set => transform.position = value;
        }

        public Quaternion rotation
        {
            get => transform.rotation;
            set => transform.rotation = value;
        }

        public void MoveRotation(Quaternion rot) => transform.rotation = rot;

        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: _velocity += force * (Time.fixedDeltaTime / _mass); break;
                case ForceMode.Acceleration: _velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: _velocity += force / _mass; break;
                default: _velocity += force; break;
            }
            _sleeping = false;
        }

        public void Sleep()
        {
            _velocity = Vector3.zero;
            _angularVelocity = Vector3.zero;
            _sleeping = true;
        }

        public void WakeUp() => _sleeping = false;

        // One fixed step: gravity, then move by the linear velocity (stopping on ground below), turn by the
        // angular velocity (radians per second).
        internal void Step(float dt)
        {
            bool held = Held;
            Held = false;
            if (isKinematic || _sleeping) return;
            if (useGravity && !held) _velocity += Physics.gravity * dt;
            if (held && _velocity.y < 0f) _velocity.y = 0f;
            Vector3 move = _velocity * dt;
            if (move.y < 0f && GroundBelow(move.y, out float lift))
            {
                move.y = lift;
                _velocity.y = 0f;
            }
            transform.position += move;
            float speed = _angularVelocity.magnitude;
            if (speed > 0f)
                transform.rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, _angularVelocity / speed) * transform.rotation;
        }

        // The highest top of another non-trigger collider under this body's own non-trigger colliders that a
        // fall of drop (< 0) reaches; lift is the move down to it.
        private bool GroundBelow(float drop, out float lift)
        {
            lift = 0f;
            var own = new List<PhysicsShape>();
            foreach (Collider c in gameObject.GetComponentsInChildren<Collider>())
            {
                if (c.enabled && !c.isTrigger && c.Body == this && c.GetShape(out PhysicsShape s)) own.Add(s);
            }
            if (own.Count == 0) return false;
            Vector3 min = own.Select(s => s.Min).Aggregate(PhysicsShape.Min3), max = own.Select(s => s.Max).Aggregate(PhysicsShape.Max3);
            bool found = false;
            foreach (Collider c in FindObjectsByType<Collider>(FindObjectsSortMode.None))
            {
                if (!c.enabled || c.isTrigger || c.Body == this || !c.GetShape(out PhysicsShape s)) continue;
                if (s.Min.x > max.x || s.Max.x < min.x || s.Min.z > max.z || s.Max.z < min.z) continue;
                float down = s.Max.y - min.y;
                if (down > 0.01f || down < drop || (found && down <= lift)) continue;
                lift = Math.Min(0f, down);
                found = true;
            }
            return found;
        }
    }
}
