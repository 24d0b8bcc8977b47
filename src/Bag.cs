/*
 * Swings a bag on the bike by rewriting its local Euler angles every frame. While
 * OneWheelIsGround() is false, X tilts against the bike's vertical velocity. While the bike yaws,
 * Y and Z tilt against its yaw rate. Each axis is clamped to the serialized min/max, and otherwise
 * eases back toward the pose captured in Awake. The three Calculation steps fill target fields
 * that UpdateRotation then applies together.
 */
using UnityEngine;

public class Bag : MonoBehaviour
{
    [SerializeField] private BikeController _bikeController; 
    [SerializeField] private Rigidbody _bikeRb; 
    [SerializeField] private Vector3 _maxValues;
    [SerializeField] private Vector3 _minValues;
    [SerializeField] private Vector3 _factor; 

    private Vector3 _defaultRotation;

    private float _targetX;
    private float _targetY;
    private float _targetZ;

    private void Awake()
    {
        // Captured once; each axis falls back toward this pose when its trigger condition ends.
        _defaultRotation = transform.localEulerAngles;
    }

    private void Update()
    {
        CalculationX();
        CalculationY();
        CalculationZ();

        UpdateRotation();
    }

    private void CalculationX()
    {
        if (!_bikeController.OneWheelIsGround())
        {
            // Starts from the current signed angle and subtracts velocity scaled by factor and
            // frame time. For example, angle 10, velocity.y -5, factor.x 2 and deltaTime 0.02 give
            // 10 + 0.2 = 10.2 before clamping.
            _targetX = NormalizeAngle(transform.localEulerAngles.x) - _bikeRb.linearVelocity.y * _factor.x * Time.deltaTime; ;
            _targetX = Mathf.Clamp(_targetX, _minValues.x, _maxValues.x);
        }
        else
        {
            // A Lerp with t = factor·deltaTime closes a fixed fraction of the remaining gap each
            // frame, so the return slows as it nears the default.
            _targetX = Mathf.Lerp(_targetX, _defaultRotation.x, _factor.x * Time.deltaTime);
        }
    }

    private void CalculationY()
    {
        // A yaw rate at or below 0.01 rad/s counts as not turning, letting Y settle back.
        if (Mathf.Abs(_bikeRb.angularVelocity.y) > 0.01f) 
        {
            _targetY = NormalizeAngle(transform.localEulerAngles.y) - _bikeRb.angularVelocity.y * _factor.y * Time.deltaTime;
            _targetY = Mathf.Clamp(_targetY, _minValues.y, _maxValues.y);
        }
        else
        {
            _targetY = Mathf.Lerp(_targetY, _defaultRotation.y, _factor.y * Time.deltaTime);
        }
    }

    private void CalculationZ()
    {
        if (Mathf.Abs(_bikeRb.angularVelocity.y) > 0.01f) 
        {
            _targetZ = NormalizeAngle(transform.localEulerAngles.z) - _bikeRb.angularVelocity.y * _factor.z * Time.deltaTime;
            _targetZ = Mathf.Clamp(_targetZ, _minValues.z, _maxValues.z);
        }
        else
        {
            _targetZ = Mathf.Lerp(_targetZ, _defaultRotation.z, _factor.z * Time.deltaTime);
        }
    }


    private void UpdateRotation()
    {
        transform.localEulerAngles = new Vector3(_targetX, _targetY, _targetZ);
    }

    /// <summary>
    /// localEulerAngles reports 0–360, so angles above 180 become negative (350 becomes -10),
    /// letting clamp ranges straddle zero.
    /// </summary>
    private float NormalizeAngle(float angle)
    {
        if (angle > 180f) 
            return angle - 360f; 
        return angle;
    }
}
