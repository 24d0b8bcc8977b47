/*
 * Keeps a camera aimed at a player rigidbody, limits its yaw to the range in CameraConfig and
 * slides it sideways between two x values according to that yaw. Awake snaps the camera to its
 * target pose and then turns on both position following and rotation following. LateUpdate applies
 * only the parts whose flags are on. Other components, such as CameraZoom and SwitchPoint, turn
 * these flags off and on while they move the camera themselves.
 */
using UnityEngine;


public class CafeCameraRig : MonoBehaviour
{
    [SerializeField]
    private Rigidbody _player;

    public CameraConfig CameraConfig;

    private bool _isRotating;
    private bool _isTransitioning;

    private void Awake()
    {
        SetStartTransform();

        StartRotation();
        StartTransition();
    }

    private void LateUpdate()
    {
        Move();
    }

    public void StartRotation() { _isRotating = true; }
    public void StopRotation() { _isRotating = false; }

    public void StartTransition() { _isTransitioning = true; }
    public void StopTransition() { _isTransitioning = false; }

    private void Move()
    {
        // Position is taken from the rotation the camera has now, before this frame's slerp, so
        // the sideways shift trails the yaw by one frame while the camera eases.
        if (_isTransitioning)
            transform.position = CalculateTargetPosition(transform.rotation);

        if (_isRotating)
            transform.rotation = Quaternion.Slerp(transform.rotation, CalculateTargetRotation(), CameraConfig.CameraSpeed * Time.deltaTime);
    }

    public Vector3 CalculateTargetPosition()
    {
        // Example: MinAngle -30, MaxAngle 30, ShiftLeft -2, ShiftRight 2; a target yaw of 15°
        // gives t = 0.75 and x = 1. InverseLerp clamps t to 0..1 for yaws outside the range.
        float t = Mathf.InverseLerp(CameraConfig.MinAngle, CameraConfig.MaxAngle, NormalizeAngle(CalculateTargetRotation().eulerAngles.y));
        float x = Mathf.Lerp(CameraConfig.ShiftLeft, CameraConfig.ShiftRight, t);

        // Only x changes; y and z come from InitialTransform, or from the rig itself when
        // InitialTransform is null.
        Transform initialTransform = CameraConfig.InitialTransform == null ? transform : CameraConfig.InitialTransform;
        return new Vector3(x, initialTransform.position.y, initialTransform.position.z);
    }
    public Vector3 CalculateTargetPosition(Quaternion rotation)
    {
        float t = Mathf.InverseLerp(CameraConfig.MinAngle, CameraConfig.MaxAngle, NormalizeAngle(rotation.eulerAngles.y));
        float x = Mathf.Lerp(CameraConfig.ShiftLeft, CameraConfig.ShiftRight, t);

        Transform initialTransform = CameraConfig.InitialTransform == null ? transform : CameraConfig.InitialTransform;
        return new Vector3(x, initialTransform.position.y, initialTransform.position.z);
    }
    public Quaternion CalculateTargetRotation()
    {
        Quaternion lookRotation = Quaternion.LookRotation(_player.position - transform.position);
        // Pitch comes from InitialTransform and roll is zero. Yaw is first mapped to -180..180, so
        // 350° becomes -10° and can be compared against a negative MinAngle before clamping.
        lookRotation = Quaternion.Euler(CameraConfig.InitialTransform.eulerAngles.x, Mathf.Clamp(NormalizeAngle(lookRotation.eulerAngles.y), CameraConfig.MinAngle, CameraConfig.MaxAngle), 0);

        return lookRotation;
    }

    public void SetStartTransform()
    {
        // The position depends only on the target rotation, so it does not matter that the
        // rotation has not been set yet.
        transform.position = CalculateTargetPosition();
        transform.rotation = CalculateTargetRotation();
    }

    /// <summary>
    /// Maps Euler angles from 0..360 to -180..180: 270 becomes -90, and 180 stays 180.
    /// </summary>
    private float NormalizeAngle(float angle) => angle > 180f ? angle - 360f : angle;
}
