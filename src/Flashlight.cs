/*
 * Each frame turns the light smoothly toward a target direction. With mouse or keyboard the target
 * is a point zDistance along the camera ray under the cursor. Otherwise stick input builds up yaw
 * and pitch, which are clamped and applied relative to the camera.
 */
using UnityEngine;

public class Flashlight : MonoBehaviour
{
    [SerializeField] private float zDistance = 15f;
    [SerializeField] private float smoothTime = 0.1f;
    [SerializeField] private float gamepadSensitivity = 120f;

    [SerializeField]
    private Camera _camera;

    /// <summary>
    /// The Y limits clamp yaw (turning about Y), and the X limits clamp pitch.
    /// </summary>
    [SerializeField]
    private float _MinY;
    [SerializeField]
    private float _MaxY;
    [SerializeField]
    private float _MinX;
    [SerializeField]
    private float _MaxX;

    private float yaw;
    private float pitch;
    private Light _light;
    private Vector3 currentDirection;
    private Vector3 directionVelocity;

    private Vector3 _cameraDir;

    private void Start()
    {
        _light = GetComponent<Light>();
        currentDirection = transform.forward;
        _cameraDir = _camera.transform.forward;
    }

    private void Update()
    {
        // SmoothDamp eases toward the target over roughly smoothTime, so fast cursor moves do not
        // snap the beam.
        currentDirection = Vector3.SmoothDamp(currentDirection, GetTargetDirection(), ref directionVelocity, smoothTime);
        transform.rotation = Quaternion.LookRotation(currentDirection);
    }

    private Vector3 GetTargetDirection()
    {
        if (PlayerInput.UseDeviceName == "Mouse" || PlayerInput.UseDeviceName == "Keyboard")
        {
            Ray mouseRay = _camera.ScreenPointToRay(Input.mousePosition);
            // Direction from the light to that point, normalized so SmoothDamp blends unit
            // vectors.
            return (mouseRay.origin + mouseRay.direction * zDistance - transform.position).normalized;
        }
        else
        {
            Vector2 mousePos = PlayerInput.GetValue<Vector2>(PlayerActions.MousePosition);

            // Scaled by deltaTime, so sensitivity is in degrees per second; a stick x of 0.5 at 60
            // fps adds 0.5 × 120 / 60 = 1 degree per frame.
            yaw += mousePos.x * gamepadSensitivity * Time.deltaTime;
            pitch -= mousePos.y * gamepadSensitivity * Time.deltaTime;

            yaw = Mathf.Clamp(yaw, _MinY, _MaxY);
            pitch = Mathf.Clamp(pitch, _MinX, _MaxX);

            var newRotation = Quaternion.Euler(pitch, yaw, 0);
            // The angles are offsets from the camera's current rotation, so the beam follows
            // camera turns.
            return (_camera.transform.rotation * newRotation * Vector3.forward);
        }
        

    }
    public void SwitchLight()
    {
        _light.enabled = !_light.enabled;
    }
}
