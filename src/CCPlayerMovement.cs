/*
 * Drives a kinematic character motor from animation root motion. OnAnimatorMove accumulates the
 * Animator's position delta, UpdateVelocity turns it into a velocity along the ground, and
 * AfterCharacterUpdate clears it for the next step. UpdateRotation reads walking input relative to
 * the camera rig's initial transform. It feeds the input strength to the Animator's Blend and
 * isWalking parameters and turns the character toward the input. StopMove freezes rotation updates
 * and zeroes velocity until StartMove is called.
 */
using KinematicCharacterController;
using UnityEngine;

public class CCPlayerMovement : MonoBehaviour, ICharacterController
{
    [SerializeField] private KinematicCharacterMotor _motor;
    [SerializeField] private CafeCameraRig _cafeCameraRig;
    [SerializeField] private float _rotationSpeed;
    [SerializeField] private float _returnBlendSpeed;
    
    private Animator _animator;
    /// <summary>
    /// Holds the Blend value written on the previous step, used to tell when input strength is
    /// falling.
    /// </summary>
    private float _lastBlend;
    private Transform _lastTransform;
    private bool _isStartChange;
    private bool _isUseLastTransform;
    private bool _stopMove;
    private Vector3 _rootMotionPositionDelta;

    private void Start()
    {
        // Registering this object makes the motor call the ICharacterController methods below.
        _motor.CharacterController = this;
        _animator = GetComponent<Animator>();
        _lastTransform = _cafeCameraRig.CameraConfig.InitialTransform;
    }

    public void StopMove()
    {
        _stopMove = true;
    }

    public void StartMove()
    {
        _stopMove = false;
    }
    
    public void UpdateRotation(ref Quaternion currentRotation, float deltaTime)
    {
        // While movement is stopped, Blend and isWalking keep their last values.
        if(_stopMove) return;
        
        UpdateRotationMethod(ref currentRotation, deltaTime);
    }

    private void UpdateRotationMethod(ref Quaternion currentRotation, float deltaTime)
    {
        Vector2 input = PlayerInput.GetValue<Vector2>(PlayerActions.Walking);
        // Movement is relative to the camera rig's initial transform, flattened onto the
        // horizontal plane.
        Transform cameraTransform = _cafeCameraRig.CameraConfig.InitialTransform;

        Vector3 forward = new Vector3(cameraTransform.forward.x, 0, cameraTransform.forward.z).normalized;
        Vector3 right = new Vector3(cameraTransform.right.x, 0, cameraTransform.right.z).normalized;
        Vector3 direction = forward * input.y + right * input.x;

        // Because forward and right are perpendicular unit vectors, this magnitude equals the
        // input's length.
        float currentBlend = direction.magnitude;

        // Rising input sets Blend at once, while falling input eases Blend toward zero; for
        // example, with _returnBlendSpeed 5 and 0.02 s steps, Blend moves 10% of the way each
        // step.
        if (currentBlend < _lastBlend)
        {
            currentBlend = Mathf.Lerp(_animator.GetFloat("Blend"), 0, _returnBlendSpeed * deltaTime);
        }

        _animator.SetFloat("Blend", currentBlend);
        // Storing the eased value means the next step compares against it, so easing continues
        // while input stays below it.
        _lastBlend = currentBlend;
        
        if (direction != Vector3.zero)
        {
            _animator.SetBool("isWalking", true);

            Quaternion target = Quaternion.LookRotation(direction, Vector3.up);

            // Slerp by _rotationSpeed times deltaTime turns a fixed fraction of the remaining
            // angle each step rather than a fixed angle.
            currentRotation = Quaternion.Slerp(currentRotation, target, _rotationSpeed * deltaTime);
        }
        else
        {
            _animator.SetBool("isWalking", false);
        }
    }

    public void UpdateVelocity(ref Vector3 currentVelocity, float deltaTime)
    {
        if(!_stopMove) UpdateVelocityMethod(ref currentVelocity, deltaTime);
        else currentVelocity = Vector3.zero;
    }

    private void UpdateVelocityMethod(ref Vector3 currentVelocity, float deltaTime)
    {
        if (deltaTime > 0f)
        {
            // Velocity is the root motion delta divided by the step; for example, 0.1 m gathered
            // over 0.02 s gives 5 m/s.
            currentVelocity = _rootMotionPositionDelta / deltaTime;

            // The velocity is projected onto the ground tangent while keeping its speed, so
            // walking on slopes follows the surface.
            currentVelocity = _motor.GetDirectionTangentToSurface(currentVelocity, _motor.GroundingStatus.GroundNormal) * currentVelocity.magnitude;
        }
        else
        {
            currentVelocity = Vector3.zero;
        }
    }

    public void BeforeCharacterUpdate(float deltaTime)
    {
        
    }

    public void PostGroundingUpdate(float deltaTime)
    {
        
    }

    public void AfterCharacterUpdate(float deltaTime)
    {
        // Clearing after the motor has moved means each update uses only the motion gathered since
        // the previous one.
        _rootMotionPositionDelta = Vector3.zero;
    }

    public bool IsColliderValidForCollisions(Collider coll)
    {
        return true;
    }

    public void OnGroundHit(Collider hitCollider, Vector3 hitNormal, Vector3 hitPoint, ref HitStabilityReport hitStabilityReport)
    {
        
    }

    public void OnMovementHit(Collider hitCollider, Vector3 hitNormal, Vector3 hitPoint, ref HitStabilityReport hitStabilityReport)
    {
        
    }

    public void ProcessHitStabilityReport(Collider hitCollider, Vector3 hitNormal, Vector3 hitPoint, Vector3 atCharacterPosition,
        Quaternion atCharacterRotation, ref HitStabilityReport hitStabilityReport)
    {
        
    }
    
    private void OnAnimatorMove()
    {
        // Implementing OnAnimatorMove stops the Animator moving the transform itself, so the
        // motion goes through the motor instead.
        _rootMotionPositionDelta += _animator.deltaPosition;
    }

    public void OnDiscreteCollisionDetected(Collider hitCollider)
    {
        
    }
}
