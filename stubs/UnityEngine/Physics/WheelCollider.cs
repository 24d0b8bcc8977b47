// Stand-in for UnityEngine.WheelCollider (Unity engine): plain wheel. It is grounded when a ray down from
// its transform, radius + suspension long, hits another body's collider. Each fixed step a grounded wheel
// holds its body up (no gravity, no fall, as its suspension would), pushes its rigidbody along the body's forward by motorTorque / radius, slows it by brakeTorque / radius,
// and with a steerAngle turns body and velocity at speed * tan(steer) / wheelbase; rpm follows the speed.
using System;

namespace UnityEngine
{
    public class WheelCollider : Collider
    {
        private float _radius = 0.5f;
        private float _suspensionDistance = 0.3f;

        public float motorTorque { get; set; }
        public float brakeTorque { get; set; }
        public float steerAngle { get; set; }
        public float rpm { get; private set; }
        public bool isGrounded => enabled && Probe();

        // A wheel is not a shape for queries or contacts: it only touches the ground through its ray.
        internal override bool GetShape(out PhysicsShape shape)
        {
            shape = default;
            return false;
        }

        private bool Probe()
        {
            Rigidbody body = Body;
            return Physics.Cast(transform.position, transform.rotation * Vector3.down, 0f, _radius + _suspensionDistance,
                Physics.DefaultRaycastLayers, false, c => body != null && c.Body == body, out _);
        }

        internal void Step(float dt)
        {
            Rigidbody body = Body;
            if (body == null || body.isKinematic) return;
            Transform bt = body.transform;
            Vector3 forward = bt.forward;
            Vector3 v = body.linearVelocity;
            float speed = Vector3.Dot(v, forward);
            rpm = speed / (2f * (float)Math.PI * _radius) * 60f;
            if (!isGrounded) return;
            body.Held = true;

            v += forward * (motorTorque / _radius / body.Mass * dt);
            if (brakeTorque > 0f)
            {
                float along = Vector3.Dot(v, forward);
                v += forward * (Mathf.MoveTowards(along, 0f, brakeTorque / _radius / body.Mass * dt) - along);
            }
            if (steerAngle != 0f && speed != 0f)
            {
                // Wheelbase from this wheel's distance to the body's centre along its forward (a wheel at each end).
                float wheelbase = Math.Max(0.5f, 2f * Math.Abs(Vector3.Dot(transform.position - bt.position, forward)));
                float yaw = speed * (float)Math.Tan(steerAngle * Mathf.Deg2Rad) / wheelbase * Mathf.Rad2Deg * dt;
                Quaternion turn = Quaternion.AngleAxis(yaw, bt.up);
                bt.rotation = turn * bt.rotation;
                v = turn * v;
            }
            body.linearVelocity = v;
        }
    }
}
