/*
 * Lets the player orbit the bike camera by hand or look back, and hands control back to the
 * automatic rig after a pause. Input is read once per frame, and CameraControl and LookBack build
 * a predicted yaw, pivot position and pitch. ReturnToDefaultMode restores the rig's follow speeds.
 * While the rig flag is off, Move passes those predictions to CameraCollider and then applies
 * them. Manual and look-back modes both switch the rig off and zero its follow speeds in the
 * shared config.
 */
using System.Collections;
using CourierGame.Controllers;
using UnityEngine;

public class FreeCamera : MonoBehaviour
{
    [SerializeField] private BikeController _bikeController;
    [SerializeField] private Transform _tiltAngle;
    [SerializeField] private CameraCollider _cameraCollider;
    [SerializeField] private CameraRig _cameraRig;
    [SerializeField] private CameraRigConfig _config;
    [SerializeField] private float _sense;
    [SerializeField] private float _yawSmoothTime = 0.1f;
    [SerializeField] private float _maxX;
    [SerializeField] private float _minX;
    [SerializeField] private float _timeOfReturnToDefaultMode;
    [SerializeField] private float _returnSpeed;
    [SerializeField] private float _lookBackSpeed;
    [SerializeField] private float _defaultFollowRotationSpeed;
    [SerializeField] private float _defaultWheelingCompensationSpeed;

    private Vector3 _predictedPosition;
    private Quaternion _predictedRotation;
    private Quaternion _predictedTiltAngleLocalRotation;
    private Quaternion _defaultTiltAngleLocalRotation;

    private Coroutine _manualControlEndCoroutine;
    private Coroutine _returnTiltAngleRotationCoroutine;
    private bool _manualControl;

    private Vector2 _mousePosition;
    private float _lookBack;
    private float _newVertical;

    private float _targetYawX;
    private float _targetYawY;
    private float _currentYawX;
    private float _currentYawY;
    private float _smoothVelocityX;
    private float _smoothVelocityY;

    private void Start()
    {
        _predictedRotation = transform.rotation;
        _predictedTiltAngleLocalRotation = _tiltAngle.localRotation;
        _defaultTiltAngleLocalRotation = _tiltAngle.localRotation;
    }
    private void Update()
    {
        // Skips everything while the game is paused at time scale 0.
        if(Time.timeScale == 0) return;

        Input();

        CameraControl();
        LookBack();
        ReturnToDefaultMode();

        if (_cameraRig.IsCameraRig == false) Move();
    }
    private void Input()
    {
        _mousePosition = PlayerInput.GetValue<Vector2>(PlayerActions.MousePosition);
        _lookBack = PlayerInput.GetValue<float>(PlayerActions.LookBack);
        _newVertical = PlayerInput.GetValue<float>(PlayerActions.NewVertical);
    }
    private void CameraControl()
    {
        if (_mousePosition != Vector2.zero && _lookBack == 0)
        {
            // Any new look input cancels the pending return timer.
            if (_manualControlEndCoroutine != null)
            {
                StopCoroutine(_manualControlEndCoroutine);
                _manualControlEndCoroutine = null;
            }

            // When taking over from the rig, the yaw state is seeded from where the rig left the
            // camera so the view does not jump.
            if (_cameraRig.IsCameraRig == true)
            {
                _predictedRotation = transform.rotation;
                _predictedTiltAngleLocalRotation = _tiltAngle.localRotation;

                _currentYawX = NormalizeAngle(_predictedTiltAngleLocalRotation.eulerAngles.x);
                _currentYawY = _predictedRotation.eulerAngles.y;

                _targetYawX = _currentYawX;
                _targetYawY = _currentYawY;
            }

            _manualControl = true;
        }
        else if (_lookBack == 0)
        {
            // With no input, a timer clears the manual flag after the return delay; the rig flag
            // is set here but cleared again below while _manualControl stays set.
            if (_manualControlEndCoroutine == null) _manualControlEndCoroutine = StartCoroutine(EndManualControl());
            _cameraRig.IsCameraRig = true;
        }

        if (_manualControl == true)
        {
            _cameraRig.IsCameraRig = false;
            _config.wheelingCompensationSpeed = 0f;
            _config.followRotationSpeed = 0f;

            // Devices other than keyboard and mouse are scaled by frame time; keyboard and mouse
            // values are used as they are.
            Vector2 inputDelta = PlayerInput.UseDeviceName != "Keyboard" && PlayerInput.UseDeviceName != "Mouse"
                ? _mousePosition * Time.deltaTime
                : _mousePosition;

            _targetYawX = Mathf.Clamp(_targetYawX + inputDelta.y * -_sense, _minX, _maxX);
            // Yaw has no limit and can grow past 360; only pitch is clamped.
            _targetYawY += inputDelta.x * _sense;

            // SmoothDamp trails the targets by about _yawSmoothTime, giving the view some lag.
            _currentYawX = Mathf.SmoothDamp(_currentYawX, _targetYawX, ref _smoothVelocityX, _yawSmoothTime);
            _currentYawY = Mathf.SmoothDamp(_currentYawY, _targetYawY, ref _smoothVelocityY, _yawSmoothTime);

            // This rotation keeps only yaw; pitch lives on the tilt pivot.
            _predictedRotation = Quaternion.Euler(0f, _currentYawY, 0f);
            _predictedPosition = transform.position;
            // Only the pitch is clamped, its target with it, so input reversed at a limit turns
            // the view at once.
            _predictedTiltAngleLocalRotation = Quaternion.Euler(Mathf.Clamp(_currentYawX, _minX, _maxX), 0f, 0f);
        }
    }
    private void LookBack()
    {
        if (_lookBack != 0)
        {
            _cameraRig.IsCameraRig = false;
            _config.wheelingCompensationSpeed = 0f;
            _config.followRotationSpeed = 0f;

            Quaternion targetRotation = Quaternion.LookRotation(Vector3.ProjectOnPlane(-_bikeController.transform.forward, Vector3.up), Vector3.up);
            // Subtracting the first child's local yaw makes that child, not this transform, end up
            // facing backward.
            Quaternion predictedRotationBuffer = Quaternion.Slerp(transform.rotation, Quaternion.Euler(0f, targetRotation.eulerAngles.y - transform.GetChild(0).localRotation.eulerAngles.y, 0f), _lookBackSpeed * Time.deltaTime);

            Vector3 finiteXZEulerAngle = predictedRotationBuffer.eulerAngles;
            // Roll is dropped so the slerp cannot tilt the horizon.
            finiteXZEulerAngle.z = 0f;

            _predictedRotation = Quaternion.Euler(finiteXZEulerAngle);
            _predictedPosition = transform.position;

            // Pitch eases back to its starting angle while looking back.
            _predictedTiltAngleLocalRotation = Quaternion.Slerp(_predictedTiltAngleLocalRotation, _defaultTiltAngleLocalRotation, _lookBackSpeed * Time.deltaTime);
        }
    }
    private void ReturnToDefaultMode()
    {
        if (CheckInput() == true)
        {
            _config.followRotationSpeed = Mathf.Lerp(_config.followRotationSpeed, _defaultFollowRotationSpeed, _returnSpeed * Time.deltaTime);
            _config.wheelingCompensationSpeed = Mathf.Lerp(_config.wheelingCompensationSpeed, _defaultWheelingCompensationSpeed, _returnSpeed * Time.deltaTime);

            // Started once and left running until it finishes, or until the condition fails and it
            // is stopped.
            if (_returnTiltAngleRotationCoroutine == null) _returnTiltAngleRotationCoroutine = StartCoroutine(ReturnTiltAngleRotation());
        }
        else
        {
            if (_returnTiltAngleRotationCoroutine != null)
            {
                StopCoroutine(_returnTiltAngleRotationCoroutine);
                _returnTiltAngleRotationCoroutine = null;

            }
        }
    }
    private bool CheckInput()
    {
        // The product is positive only when both values are nonzero with the same sign: vertical 1
        // at velocity −2 gives false.
        bool inputAlongVelocity = _newVertical * _bikeController.ForwardVelocity > 0;

        return _manualControl == false && _lookBack == 0 && inputAlongVelocity;
    }
    private void Move()
    {
        // Rebuilds where the first child and the camera would sit under the predicted rotations,
        // so CameraCollider can test them before the rotations are written.
        Vector3 position = _predictedRotation * transform.GetChild(0).localPosition + _predictedPosition;
        Quaternion rotation = _predictedRotation * transform.GetChild(0).localRotation;

        Vector3 tiltAnglePosition = rotation * _tiltAngle.localPosition + position;
        Vector3 cameraPosition = rotation * _predictedTiltAngleLocalRotation * _tiltAngle.GetChild(0).localPosition + tiltAnglePosition;

        _cameraCollider.CameraCorrection(tiltAnglePosition, cameraPosition);

        transform.rotation = _predictedRotation;
        _tiltAngle.localRotation = _predictedTiltAngleLocalRotation;
    }

    private IEnumerator EndManualControl()
    {
        yield return new WaitForSeconds(_timeOfReturnToDefaultMode);
        // Clearing the handle lets the next idle frame start a fresh timer.
        _manualControl = false;
        _manualControlEndCoroutine = null;
    }
    private IEnumerator ReturnTiltAngleRotation()
    {
        // Stops once the pitch is within 0.001 degrees of the default; the speed follows the
        // config value that ReturnToDefaultMode is easing up.
        while (Mathf.Abs(_tiltAngle.localEulerAngles.x - _defaultTiltAngleLocalRotation.eulerAngles.x) > 0.001)
        {
            _tiltAngle.localRotation = Quaternion.Slerp(_tiltAngle.localRotation, _defaultTiltAngleLocalRotation, _config.followRotationSpeed * Time.deltaTime);
            yield return null;
        }
    }
    private float NormalizeAngle(float angle)
    {
        // Euler angles come back in 0..360, so 350 becomes −10 and can be compared with negative
        // limits.
        return angle > 180 ? angle - 360 : angle;
    }
}
