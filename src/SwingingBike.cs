/*
 * Sways bike and rider from player input. Each frame it reads horizontal and vertical values.
 * While the player pedals forward on the ground, it tilts bike and character in opposite
 * directions based on which pedal is up, using normal or sprint angles. It eases bike roll back to
 * zero when forward input stops. It then leans this object into turns, scaled by speed. TiltBike
 * also brings the rudder back once steering input is released.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class SwingingBike : MonoBehaviour
{
    [SerializeField] private BicyclePedals _bicyclePedals;
    [SerializeField] private Sprint _sprintScript;
    [SerializeField] private BikeController _bikeController;
    [SerializeField] private Transform _bike;
    [SerializeField] private Transform _character;
    [SerializeField] private Transform _rudder;
    [SerializeField] private float _slopeAngle = 25f;
    [SerializeField] private float _keyboardTiltSpeed = 5f;
    [SerializeField] private float _bikeSlopeAngle;
    [SerializeField] private float _characterSlopeAngle;
    [SerializeField] private float _sprintBikeSlopeAngle = 12f;
    [SerializeField] private float _sprintCharacterSlopeAngle = 12f;
    [SerializeField] private float _sprintTiltSpeed;
    /// <summary>
    /// Public multiplier on the tilt speeds.
    /// </summary>
    public float FactorSpeed = 1f;

    private float _newHorizontal;
    private float _newVertical;
    private float _tiltSpeed;
    /// <summary>
    /// True while the rudder is still rotating back toward its neutral yaw after horizontal input
    /// ends.
    /// </summary>
    private bool _isHorizontalReleased;

    private void Update()
    {
        Input();
        SwingDefaultMove();
        SwingSprint();
        ReturnBikeToNeutral();
        Turn();
    }

    private void Input()
    {
        _newHorizontal = PlayerInput.GetValue<float>(PlayerActions.NewHorizontal);
        _newVertical = PlayerInput.GetValue<float>(PlayerActions.NewVertical);
        // Non-keyboard devices get one extra unit of tilt speed. With 5 and factor 1, a gamepad
        // gets 6 and the keyboard gets 5.
        if (PlayerInput.UseDeviceName != "Keyboard") _tiltSpeed = (_keyboardTiltSpeed + 1) * FactorSpeed;
        else _tiltSpeed = _keyboardTiltSpeed * FactorSpeed;
    }

    private void SwingSprint()
    {
        // Right pedal up tilts toward -1, otherwise toward +1, so the sway flips as the pedals
        // alternate.
        if (_sprintScript.isSprint && _newVertical > 0f && _bikeController.IsGrounded())
        {
            if (_bicyclePedals.IsRightPedalUp()) TiltBike(-1f, _sprintBikeSlopeAngle, _sprintCharacterSlopeAngle, _sprintTiltSpeed * FactorSpeed);

            else TiltBike(1f, _sprintBikeSlopeAngle, _sprintCharacterSlopeAngle, _sprintTiltSpeed * FactorSpeed);
        }
    }
    /// <summary>
    /// The lean target is -horizontal × _slopeAngle × clamp01(speed/10), and the blend rate is
    /// scaled by clamp01(speed). At speed 5 with full right input and 25 degrees, the target is
    /// -12.5. At speed 0 nothing moves.
    /// </summary>
    private void Turn()
    {
        float slopeFactor = Mathf.Clamp01(_bikeController.CurrentSpeed / 10);
        float newSlopeAngle = _slopeAngle * slopeFactor;
        float currentSpeed = Mathf.Clamp01(_bikeController.CurrentSpeed);
        Quaternion targetRotation = Quaternion.Euler(transform.localEulerAngles.x, transform.localEulerAngles.y, -_newHorizontal * newSlopeAngle);
        transform.localRotation = Quaternion.Slerp(transform.localRotation, targetRotation, _tiltSpeed * currentSpeed * Time.deltaTime);
    }

    /// <summary>
    /// The bike rolls toward direction·bikeAngle·slopeFactor and the character toward the opposite
    /// sign, so the rider counter-leans. Both use the same speed-scaled rate.
    /// </summary>
    private void TiltBike(float direction, float bikeAngle, float characterAngle, float speed)
    {
        float currentSpeed = Mathf.Clamp01(_bikeController.CurrentSpeed);
        float slopeFactor = Mathf.Clamp01(_bikeController.CurrentSpeed / 10);
        Quaternion bikeTargetRotation = Quaternion.Euler(
            _bike.localEulerAngles.x,
            _bike.localEulerAngles.y,
            direction * bikeAngle * slopeFactor);

        Quaternion characterTargetRotation = Quaternion.Euler(
            _character.localEulerAngles.x,
            _character.localEulerAngles.y,
            -direction * characterAngle * slopeFactor);
        _bike.localRotation = Quaternion.Slerp(_bike.localRotation, bikeTargetRotation, speed * currentSpeed * Time.deltaTime);
        _character.localRotation = Quaternion.Slerp(_character.localRotation, characterTargetRotation, speed * currentSpeed * Time.deltaTime);
        RotateRudder(speed);

    }
    private void ReturnBikeToNeutral()
    {

        // Covers no input and backward input. Only the bike's roll resets, at a rate that does not
        // depend on speed.
        if (_newVertical <= 0f)
        {
            Quaternion rotation = Quaternion.Euler(_bike.localEulerAngles.x, _bike.localEulerAngles.y, 0);
            _bike.localRotation = Quaternion.Slerp(_bike.localRotation, rotation, _tiltSpeed * Time.deltaTime);
        }
    }

    /// <summary>
    /// With no horizontal input, the rudder's target yaw is twice the bike's negative roll: a roll
    /// of 10 gives -20. The first call after release only sets the flag, and motion starts on the
    /// next frame. When the target is reached, the rudder snaps exactly onto it.
    /// </summary>
    private void RotateRudder(float speed)
    {
        if (_newHorizontal == 0)
        {
            Quaternion rudderRotation = Quaternion.Euler(_rudder.localEulerAngles.x, -_bike.localEulerAngles.z * 2, _rudder.localEulerAngles.z);
            if (_isHorizontalReleased)
            {
                _rudder.localRotation = Quaternion.RotateTowards(_rudder.localRotation, rudderRotation, speed * 50 * Time.deltaTime);
            }
            _isHorizontalReleased = _rudder.localRotation != rudderRotation;
            if (!_isHorizontalReleased)
            {
                _rudder.localRotation = rudderRotation;
            }
        }
    }

    /// <summary>
    /// Same as SwingSprint but used when not sprinting, with the default angles and double
    /// _tiltSpeed.
    /// </summary>
    private void SwingDefaultMove()
    {
        if (_newVertical > 0f && !_sprintScript.isSprint && _bikeController.IsGrounded())
        {
            if (_bicyclePedals.IsRightPedalUp()) TiltBike(-1f, _bikeSlopeAngle, _characterSlopeAngle, _tiltSpeed * 2);

            else TiltBike(1f, _bikeSlopeAngle, _characterSlopeAngle, _tiltSpeed * 2);
        }
    }
}
