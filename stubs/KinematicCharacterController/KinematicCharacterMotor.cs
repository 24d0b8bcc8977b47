// Stand-in for KinematicCharacterController (the Kinematic Character Controller package): a plain motor.
// Each fixed step it probes the ground below, asks its ICharacterController for rotation and velocity,
// and moves its transform by them (no sweeps, no collision solving). A rigidbody beside it is made kinematic,
// as the package's motor moves its body itself.
using UnityEngine;

namespace KinematicCharacterController
{
    /// <summary>
    /// Empty in this stub; the package's report carries fields such as IsStable that a controller
    /// can set.
    /// </summary>
    public struct HitStabilityReport
    {
    }

    public struct CharacterGroundingReport
    {
        public Vector3 GroundNormal;
    }

    /// <summary>
    /// This stub never calls OnMovementHit or OnDiscreteCollisionDetected, unlike the package's
    /// motor, which calls them when movement hits or overlaps a collider.
    /// </summary>
    public interface ICharacterController
    {
        void UpdateRotation(ref Quaternion currentRotation, float deltaTime);
        void UpdateVelocity(ref Vector3 currentVelocity, float deltaTime);
        void BeforeCharacterUpdate(float deltaTime);
        void PostGroundingUpdate(float deltaTime);
        void AfterCharacterUpdate(float deltaTime);
        bool IsColliderValidForCollisions(Collider coll);
        void OnGroundHit(Collider hitCollider, Vector3 hitNormal, Vector3 hitPoint, ref HitStabilityReport hitStabilityReport);
        void OnMovementHit(Collider hitCollider, Vector3 hitNormal, Vector3 hitPoint, ref HitStabilityReport hitStabilityReport);
        void ProcessHitStabilityReport(Collider hitCollider, Vector3 hitNormal, Vector3 hitPoint, Vector3 atCharacterPosition,
            Quaternion atCharacterRotation, ref HitStabilityReport hitStabilityReport);
        void OnDiscreteCollisionDetected(Collider hitCollider);
    }

    public class KinematicCharacterMotor : MonoBehaviour
    {
        private const float ProbeStart = 0.5f;   // the ground ray starts this far above the feet (the transform)
        private const float ProbeReach = 0.1f;   // and finds ground up to this far below them

        private Vector3 _baseVelocity;

        public ICharacterController CharacterController { get; set; }
        public CharacterGroundingReport GroundingStatus { get; private set; }

        public Vector3 GetDirectionTangentToSurface(Vector3 direction, Vector3 surfaceNormal)
        {
            Vector3 right = Vector3.Cross(direction, transform.up);
            return Vector3.Cross(surfaceNormal, right).normalized;
        }

        private void Awake()
        {
            Rigidbody body = GetComponent<Rigidbody>();
            if (body != null) body.isKinematic = true;
        }

        /// <summary>
        /// bypassInterpolation is ignored in this stub, which has no interpolation; the package
        /// uses it to skip interpolation of the new rotation.
        /// </summary>
        public void SetRotation(Quaternion rotation, bool bypassInterpolation = true) => transform.rotation = rotation;

        internal static void StepAll(float dt)
        {
            foreach (KinematicCharacterMotor motor in Object.FindObjectsByType<KinematicCharacterMotor>(FindObjectsSortMode.None))
            {
                if (motor.enabled && motor.CharacterController != null) motor.Step(dt);
            }
        }

        private void Step(float dt)
        {
            ICharacterController controller = CharacterController;
            controller.BeforeCharacterUpdate(dt);
            ProbeGround(controller);
            controller.PostGroundingUpdate(dt);

            Quaternion rotation = transform.rotation;
            controller.UpdateRotation(ref rotation, dt);
            transform.rotation = rotation;
            Vector3 velocity = _baseVelocity;
            controller.UpdateVelocity(ref velocity, dt);
            _baseVelocity = velocity;
            transform.position += velocity * dt;

            controller.AfterCharacterUpdate(dt);
        }

        private void ProbeGround(ICharacterController controller)
        {
            Vector3 up = transform.up;
            Vector3 feet = transform.position;
            var report = new CharacterGroundingReport { GroundNormal = up };
            if (Physics.Cast(feet + up * ProbeStart, up * -1f, 0f, ProbeStart + ProbeReach, Physics.DefaultRaycastLayers, false,
                c => c.gameObject.GetComponentInParent<KinematicCharacterMotor>() == this || !controller.IsColliderValidForCollisions(c), out RaycastHit hit))
            {
                Collider ground = hit.Collider;
                var stability = new HitStabilityReport();
                controller.ProcessHitStabilityReport(ground, hit.normal, hit.point, feet, transform.rotation, ref stability);
                controller.OnGroundHit(ground, hit.normal, hit.point, ref stability);
                report.GroundNormal = hit.normal;
            }
            GroundingStatus = report;
        }
    }
}
