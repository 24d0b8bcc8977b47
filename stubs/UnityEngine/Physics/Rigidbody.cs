// Stand-in for UnityEngine.Rigidbody and ForceMode (Unity engine): a body that keeps its velocities and
// is moved by them each fixed step (no gravity, no collision response); position and rotation are its transform's.
using System;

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

        public bool isKinematic { get; set; }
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

        // One fixed step: move by the linear velocity, turn by the angular velocity (radians per second).
        internal void Step(float dt)
        {
            if (isKinematic || _sleeping) return;
            transform.position += _velocity * dt;
            float speed = _angularVelocity.magnitude;
            if (speed > 0f)
                transform.rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, _angularVelocity / speed) * transform.rotation;
        }
    }
}
