using UnityEngine;

/// <summary>
/// Turns the crank (this transform, around its local X) while the rider pedals forward on the
/// ground. At angle 0 the right pedal is at the top.
/// </summary>
public class BicyclePedals : MonoBehaviour
{
    [SerializeField] private BikeController _bikeController;
    [SerializeField] private float _rotationSpeed = 360f; // degrees per second

    private float _angle;

    private void Update()
    {
        if (PlayerInput.GetValue<float>(PlayerActions.NewVertical) > 0f && _bikeController.IsGrounded())
        {
            _angle = (_angle + _rotationSpeed * Time.deltaTime) % 360f;
            transform.localRotation = Quaternion.Euler(_angle, 0f, 0f);
        }
    }

    /// <summary>
    /// True while the right pedal is in the upper half of its turn.
    /// </summary>
    public bool IsRightPedalUp()
    {
        return _angle < 90f || _angle > 270f;
    }
}
