/*
 * Drives a rear-wheel bike: Update samples the vertical and horizontal input, and FixedUpdate
 * applies it through Move in a fixed order. SlowDown first clears rear torque when the rear wheel
 * is airborne or the bike is coasting. MoveForward and MoveBack then set torque, brakes and the
 * active MaxSpeed. CheckMaxSpeed clamps the velocity and cuts torque over the cap, and Rotation
 * steers using the CurrentSpeed that CheckMaxSpeed just stored. The _isMaxSpeed flag set by
 * CheckMaxSpeed gates torque in the next physics step, and the three Bonus lists add their
 * addValue sums to torque and the speed caps.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BikeController : MonoBehaviour
{    
    [SerializeField] private Rigidbody _rb;

    [SerializeField] private WheelCollider _backWheelCollider;
    [SerializeField] private WheelCollider _frontWheelCollider;[Space(20)]

    [SerializeField] private float _slowXAngle;
    /// <summary>
    /// Copied into CurrentMinRotation only in Start, so later changes to this field do not reach
    /// the steering.
    /// </summary>
    public float MinRudderRotation;
    [SerializeField] private float _maxRudderRotation;
    [SerializeField] private float _flightRotateSpeed;[Space(20)]

    [SerializeField] private float _backMaxSpeed;
    [SerializeField] private float _brakeTorque;
    public float ForwardMaxSpeed;[Space(20)]

    [SerializeField] private float MotorTorque;
    [HideInInspector] public float CurrentMotorTorque; 
    [HideInInspector] public float CurrentSpeed;
    [HideInInspector] public float MaxSpeed;
    [HideInInspector] public float CurrentMaxSpeed;
    [HideInInspector] public float CurrentMinRotation;
    [HideInInspector] public float ForwardVelocity;

    /// <summary>
    /// Set once the bike is nearly stopped with back input and cleared only by forward input; it
    /// also picks the backward or forward bonus list for the speed cap.
    /// </summary>
    [HideInInspector] public bool isReverseTorque;
    
    [Space(20)]
    
    [HideInInspector] public List<Bonus> ForwardBonus = new(); 
    [HideInInspector] public List<Bonus> BackwardBonus = new();
    [HideInInspector] public List<Bonus> MotorBonus = new(); 

    /// <summary>
    /// Set in CheckMaxSpeed and read by MoveForward and MoveBack in the following step, so no drive
    /// torque is applied in a step that follows one where speed exceeded the cap.
    /// </summary>
    private bool _isMaxSpeed;
    private float _currentRotation;
    private float _newVertical;
    private float _newHorizontal;

    private void Start()
    {
        CurrentMotorTorque = MotorTorque + MotorBonus.Sum(x => x.addValue);
        MaxSpeed = ForwardMaxSpeed;
        CurrentMinRotation = MinRudderRotation;
    }

    private void Update()
    {
        Input();
    }

    private void FixedUpdate() 
    {
        Move();
    }

    private void Move()
    {
        SlowDown();
        MoveForward();
        MoveBack();
        CheckMaxSpeed();
        Rotation();
    }

    private void Input()
    {
        _newVertical = PlayerInput.GetValue<float>(PlayerActions.NewVertical);
        _newHorizontal = PlayerInput.GetValue<float>(PlayerActions.NewHorizontal);
    }

    private void SlowDown()
    {
        if (!_backWheelCollider.isGrounded)
        {
            _backWheelCollider.motorTorque = 0;
        }

        if (_newVertical == 0 && IsGrounded())
        {
            _backWheelCollider.motorTorque = 0;

            // Coasting with both wheels down loses 1.5% of horizontal speed per physics step;
            // vertical speed is untouched.
            float multiplier = 0.985f;
            
            float normalizeXAngle = NormalizeAngle(transform.eulerAngles.x);
            // Only positive pitch (0 to 180 degrees, where raw and normalized angles agree) eases
            // the damping: with _slowXAngle 20 and pitch 10 the multiplier is 0.9925, and from 20
            // degrees up it is 1 because Lerp clamps its factor.
            if (normalizeXAngle > 0)
               multiplier = Mathf.Lerp(0.985f, 1, transform.eulerAngles.x / _slowXAngle);
            
            _rb.linearVelocity = new Vector3(_rb.linearVelocity.x * multiplier, _rb.linearVelocity.y, _rb.linearVelocity.z * multiplier);
        }
    }

    private float NormalizeAngle(float angle)
    {
        // Maps the 0..360 euler angle to -180..180, so 350 becomes -10.
        return angle > 180 ? angle - 360 : angle;
    }

    private void MoveForward()
    {
        // Recomputed every step so that bonuses added to or removed from MotorBonus take effect at
        // once.
        CurrentMotorTorque = MotorTorque + MotorBonus.Sum(x => x.addValue);
        if (_newVertical > 0 && !_isMaxSpeed)
        {
            MaxSpeed = ForwardMaxSpeed;
            isReverseTorque = false;
            ResetBrakeTorque();
            // Torque goes only to a grounded rear wheel and scales with how far the input is
            // pushed.
            _backWheelCollider.motorTorque = _backWheelCollider.isGrounded ? _newVertical * CurrentMotorTorque : 0;
        }
    }

    private void MoveBack()
    {
        // Signed speed along the bike's facing; it is negative when rolling backwards.
        ForwardVelocity = Vector3.Dot(_rb.linearVelocity, transform.forward);

        if (_newVertical < 0)
        {
            // Back input while still moving forward brakes both wheels instead of driving; below
            // 0.1 the bike switches to reverse mode, which keeps reverse drive on even if it later
            // rolls forward again.
            if (ForwardVelocity >= 0.1f && !isReverseTorque)
            {
                Braking();
            }

            if (ForwardVelocity < 0.1f)
            {
                isReverseTorque = true;
            }

            if (isReverseTorque && !_isMaxSpeed)
            {
                ResetBrakeTorque(); 
                
                MaxSpeed = _backMaxSpeed;
                // Reverse drive uses half the motor torque; the input is negative, so the torque
                // is negative too.
                _backWheelCollider.motorTorque = _backWheelCollider.isGrounded ? _newVertical * CurrentMotorTorque / 2 : 0;
            }
        }
    }

    private void CheckMaxSpeed()
    {
        CurrentSpeed = _rb.linearVelocity.magnitude;
        // Rising lowers the cap and falling raises it: MaxSpeed 20 with a vertical velocity of 3
        // gives 17 before bonuses.
        CurrentMaxSpeed = MaxSpeed - _rb.linearVelocity.y;
         
        CurrentMaxSpeed += isReverseTorque ? BackwardBonus.Sum(x => x.addValue) : ForwardBonus.Sum(x => x.addValue);    
        // Climbing faster than the cap leaves it at zero, not below, so the clamps keep min under max.
        CurrentMaxSpeed = Mathf.Max(CurrentMaxSpeed, 0f);
        Vector3 currentMaxVelocity = _rb.linearVelocity;
        // Each world axis is clamped on its own rather than the speed as a whole.
        currentMaxVelocity.x = Mathf.Clamp(currentMaxVelocity.x, -CurrentMaxSpeed, CurrentMaxSpeed);
        currentMaxVelocity.z = Mathf.Clamp(currentMaxVelocity.z, -CurrentMaxSpeed, CurrentMaxSpeed);
        _rb.linearVelocity = currentMaxVelocity;

        // The flag compares the full speed, vertical part included, with the cap.
        _isMaxSpeed = CurrentSpeed > CurrentMaxSpeed;
        
        if (_isMaxSpeed)
        {
            _backWheelCollider.motorTorque = 0;
        }
    }

    private void Rotation()
    {
        // Below 14 the steering limit blends from _maxRudderRotation at rest to CurrentMinRotation
        // at 14, so at speed 7 it lies halfway between them.
        if (CurrentSpeed < 14)
        {
            float lerpFactor = CurrentSpeed / 14;    
            _currentRotation = Mathf.Lerp(_maxRudderRotation, CurrentMinRotation, lerpFactor);
        }
        else
        {
            _currentRotation = CurrentMinRotation;
        }
        
        // The steer angle moves toward its target at 100 degrees per second rather than jumping.
        _frontWheelCollider.steerAngle = Mathf.MoveTowards(_frontWheelCollider.steerAngle, _newHorizontal * _currentRotation, Time.fixedDeltaTime * 100);

        FlightRotation();
    }

    private void FlightRotation()
    {
        if (!IsGrounded())
        {
            // While either wheel is off the ground, horizontal input adds yaw speed every step, so
            // it builds up while held, and roll spin is zeroed.
            _rb.angularVelocity = new Vector3(_rb.angularVelocity.x, _rb.angularVelocity.y + _newHorizontal * _flightRotateSpeed, 0);
        }
    }

    private void Braking()
    {
        _backWheelCollider.brakeTorque = _brakeTorque;
        _frontWheelCollider.brakeTorque = _brakeTorque;
    }

    private void ResetBrakeTorque()
    {
        _backWheelCollider.brakeTorque = 0;
        _frontWheelCollider.brakeTorque = 0;
    }

    public bool IsGrounded()
    {
        // Both wheels must touch down; OneWheelIsGround below accepts either.
        return _frontWheelCollider.isGrounded && _backWheelCollider.isGrounded;
    }  

    public bool OneWheelIsGround()
    {
        return _frontWheelCollider.isGrounded || _backWheelCollider.isGrounded;
    }
}
