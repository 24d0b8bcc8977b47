/*
 * Keeps the bike's Rigidbody level and controllable. Each physics step it eases pitch toward level
 * when only one wheel touches, turns it in the air to match the surface under a projected landing
 * point, damps and clamps spin, zeroes roll, and pushes the bike upward after two seconds stuck.
 * Update adds up air time, and the landing projection reads it, so the predicted point moves
 * further ahead the longer the bike stays airborne. The two coroutine handles stop a second copy
 * of either routine from starting.
 */
using UnityEngine;

public class Locks : MonoBehaviour
{
    [SerializeField] private BikeController _bikeController;
    [SerializeField] private WheelCollider _frontWheel;
    [SerializeField] private WheelCollider _backWheel;
    /// <summary>
    /// Pitch limit in degrees. Any target pitch whose signed size reaches it is rejected by
    /// CheckTargetRotationX.
    /// </summary>
    [SerializeField] private float _blockXAngle = 40f;
    /// <summary>
    /// Cap on yaw rate, in Unity's radians per second, enforced every physics step.
    /// </summary>
    [SerializeField] private float _maxAngularVelocityY = 1.5f;
    /// <summary>
    /// Degrees of pitch added or removed per fixed step while exactly one wheel is grounded.
    /// </summary>
    [SerializeField] private float _speedRotateToPlaneInGround = 0.3f;

    private Rigidbody _rb;
    /// <summary>
    /// Bitmask from LayerMask.GetMask, so the landing raycast only hits colliders on that layer.
    /// </summary>
    private int _layerPlayerRotate;
    private Coroutine _pushingOut;
    private Coroutine _flyRotate;
    /// <summary>
    /// Seconds spent continuously off the ground. It returns to zero as soon as the bike is
    /// grounded.
    /// </summary>
    private float _airTime;
    private Vector3 _defaultInertiaTensor;
    /// <summary>
    /// A new air-rotation blend starts only when the ray hit point differs from this, so a steady
    /// hit does not restart the blend every step.
    /// </summary>
    private Vector3 _lastHitPoint;
    private void Start()
    {
        _layerPlayerRotate = LayerMask.GetMask("Player Rotate");
        _rb = GetComponent<Rigidbody>();
        _defaultInertiaTensor = _rb.inertiaTensor;
    }

    private void Update()
    {
        Timer();
    }

    private void FixedUpdate()
    {
        RotateToPlane();
        AngularVelocity();
        // Runs after the pitch and velocity changes, so any roll they introduce is cleared in the
        // same step.
        LockRotation();
        CheckStuck();
    }
    private void LockRotation()
    {
        Vector3 rotation = _rb.rotation.eulerAngles;
        rotation.z = 0;
        _rb.MoveRotation(Quaternion.Euler(rotation));
    }

    /// <summary>
    /// Maps Unity's 0..360 Euler output to a signed angle: 350 becomes -10, and 30 stays 30.
    /// </summary>
    private float NormalizeAngle(float angle)
    {
        if (angle > 180f) return angle - 360f;
        return angle;
    }
    private void RotateToPlane()
    {
        GroundRotation();
        FlyRotation();
    }
    /// <summary>
    /// With only the front wheel down, pitch drops by the step; with only the back wheel down, it
    /// rises; otherwise nothing changes. Each change is skipped if the result would reach the
    /// limit. For example, x 350 reads as -10, and -10 - 0.3 = -10.3, which is under 40, so it is
    /// applied.
    /// </summary>
    private void GroundRotation()
    {
        if (_frontWheel.isGrounded && !_backWheel.isGrounded)
        {
            if (!CheckTargetRotationX((NormalizeAngle(_rb.rotation.eulerAngles.x) - _speedRotateToPlaneInGround)))
                _rb.MoveRotation(Quaternion.Euler(_rb.rotation.eulerAngles.x - _speedRotateToPlaneInGround, _rb.rotation.eulerAngles.y, _rb.rotation.eulerAngles.z));
        }
        if (!_frontWheel.isGrounded && _backWheel.isGrounded)
        {
            if (!CheckTargetRotationX((NormalizeAngle(_rb.rotation.eulerAngles.x) + _speedRotateToPlaneInGround)))
                _rb.MoveRotation(Quaternion.Euler(_rb.rotation.eulerAngles.x + _speedRotateToPlaneInGround, _rb.rotation.eulerAngles.y, _rb.rotation.eulerAngles.z));
        }
    }
    /// <summary>
    /// While OneWheelIsGround is false, a ray of up to 1000 units is cast toward the projected
    /// landing point. A changed hit point cancels any running blend and starts a new one with that
    /// hit.
    /// </summary>
    private void FlyRotation()
    {
        if (!_bikeController.OneWheelIsGround())
        {
            RaycastHit hit;
            Physics.Raycast(transform.position, CalculationDirection(), out hit, 1000f, _layerPlayerRotate);
            if (hit.point != _lastHitPoint)
            {
                _lastHitPoint = hit.point;
                if (_flyRotate != null)
                {
                    StopCoroutine(_flyRotate);
                    _flyRotate = null;
                }
                // After the stop above, the handle is always null here, so a new blend always
                // starts.
                if (_flyRotate == null) _flyRotate = StartCoroutine(FlyRotate(hit));
            }
        }
        else if (_flyRotate != null)
        {
            // Once a wheel touches, the air blend is cancelled so the ground logic acts alone.
            StopCoroutine(_flyRotate);
            _flyRotate = null;
        }
    }
    /// <summary>
    /// The target rotation turns the body's up onto the hit normal, keeps the current yaw and has
    /// zero roll. Pitch then moves from start to target as the bike closes from the first hit
    /// distance to 1 unit. For example, hit.distance 21 and a current distance of 11 give factor
    /// 0.5, so the pitch is halfway. The loop ends within 0.1 degrees.
    /// </summary>
    private System.Collections.IEnumerator FlyRotate(RaycastHit hit)
    {
        Quaternion startRotation = transform.rotation;
        Quaternion targetRotation = Quaternion.FromToRotation(transform.up, hit.normal) * transform.rotation;
        if (CheckTargetRotationX(targetRotation.eulerAngles.x))
        {
            // Clearing the handle lets FlyRotation start a fresh blend on the next hit change.
            _flyRotate = null;
            yield break;
        }
        targetRotation.eulerAngles = new Vector3(targetRotation.eulerAngles.x, transform.eulerAngles.y, 0);
        while (Quaternion.Angle(transform.rotation, targetRotation) > 0.1f)
        {
            float distance = Vector3.Distance(transform.position, hit.point);
            float factor = Mathf.InverseLerp(hit.distance, 1f, distance);
            Quaternion lerpedRotation = Quaternion.Euler((Mathf.LerpAngle(startRotation.eulerAngles.x, targetRotation.eulerAngles.x, factor)), transform.eulerAngles.y, 0);
            _rb.MoveRotation(lerpedRotation);
            yield return new WaitForFixedUpdate();
        }
        _flyRotate = null;
    }
    /// <summary>
    /// Points from the body to the point that CalculateLandingPoint predicts for the current
    /// _airTime.
    /// </summary>
    private Vector3 CalculationDirection()
    {
        return CalculateLandingPoint() - transform.position;
    }
    /// <summary>
    /// Projects the position _airTime seconds ahead with current velocity and gravity on y only: p +
    /// v·t + ½·g·t². For example, y 10, vy 0, t 1 and g -9.81 give 5.095.
    /// </summary>
    private Vector3 CalculateLandingPoint()
    {
        float x = KinematicEquation(transform.position.x, _rb.linearVelocity.x, _airTime, 0f);
        float y = KinematicEquation(transform.position.y, _rb.linearVelocity.y, _airTime, Physics.gravity.y);
        float z = KinematicEquation(transform.position.z, _rb.linearVelocity.z, _airTime, 0f);
        return new Vector3(x, y, z);
    }
    /// <summary>
    /// Computes p + v·t + ½·a·t². For example, p 0, v 2, t 3 and a 0 give 6.
    /// </summary>
    private float KinematicEquation(float position, float velocity, float time, float acceleration)
    {
        return position + (velocity * time) + (acceleration * time * time * 0.5f);
    }
    /// <summary>
    /// Returns true when the angle is blocked. With a limit of 40, an input of 320 reads as -40 and
    /// is blocked.
    /// </summary>
    private bool CheckTargetRotationX(float angle)
    {
        if (Mathf.Abs(NormalizeAngle(angle)) >= _blockXAngle) return true;
        else return false;
    }
    /// <summary>
    /// In the air, roll rate is zeroed and yaw rate is multiplied by 0.98 each step. At 50 steps
    /// per second, that leaves about 0.36 of the yaw rate after one second. The clamps apply
    /// whether grounded or not.
    /// </summary>
    private void AngularVelocity()
    {
        if (!_bikeController.IsGrounded())
        {
            _rb.angularVelocity = new Vector3(_rb.angularVelocity.x, _rb.angularVelocity.y * 0.98f, 0);
        }
        LockAngularVelocity();
    }
    private void LockAngularVelocity()
    {
        Vector3 angularVelocity = _rb.angularVelocity;
        angularVelocity.y = Mathf.Clamp(angularVelocity.y, -_maxAngularVelocityY, _maxAngularVelocityY);
        // While OneWheelIsGround is false, positive pitch rate is cut off, so only zero or
        // negative x spin remains.
        if (!_bikeController.OneWheelIsGround()) angularVelocity.x = Mathf.Clamp(angularVelocity.x, -Mathf.Infinity, 0);
        _rb.angularVelocity = angularVelocity;
    }
    /// <summary>
    /// With the back wheel up and vertical speed under 1, a push timer starts if none is running.
    /// Any other state cancels it.
    /// </summary>
    private void CheckStuck()
    {
        if (!_backWheel.isGrounded && Mathf.Abs(_rb.linearVelocity.y) < 1)
        {
            if (_pushingOut == null) _pushingOut = StartCoroutine(PushingOut());
        }
        else if (_pushingOut != null)
        {
            StopCoroutine(_pushingOut);
            _pushingOut = null;
        }
    }
    private System.Collections.IEnumerator PushingOut()
    {
        // The push happens only if CheckStuck has not cancelled the routine for 2 seconds.
        // VelocityChange adds 7 units per second along the body's up, regardless of mass.
        yield return new WaitForSeconds(2f);
        _rb.AddForce(transform.up * 7, ForceMode.VelocityChange);
        // Clearing the handle lets another push follow after a further 2 seconds if the bike is
        // still stuck.
        _pushingOut = null;
    }
    private void Timer()
    {
        // Counted with frame time in Update, then read by the physics-step projection.
        if (!_bikeController.IsGrounded()) _airTime += Time.deltaTime;
        else _airTime = 0f;
    }
}
