/*
 * Turns the bike around on the TurnBack input action. A turn starts only when grounded and no turn
 * is running. The coroutine plays brake audio and then rotates the Rigidbody by 179 degrees of yaw
 * in fixed steps.
 */
using UnityEngine;
using System.Collections;

public class TurnBack : MonoBehaviour
{
    [SerializeField] private BikeController _bikeController;
    [SerializeField] private BikeAudio _bikeAudio;
    [SerializeField] private float _rotationSpeed;

    private Rigidbody _rigidbody;
    private Coroutine _coroutine;
    private void Start()
    {
        _rigidbody = GetComponent<Rigidbody>();
        // Subscribed once at Start; each performed event tries to start a turn.
        PlayerInput.GetValue<UnityEngine.InputSystem.InputAction>(PlayerActions.TurnBack).performed += ctx =>
        {
            PreparingToTurn();
        };
    }

    private void PreparingToTurn()
    {
        if (_bikeController.IsGrounded() && _coroutine == null) _coroutine = StartCoroutine(Turn());
    }

    private IEnumerator Turn()
    {
        _bikeAudio.Brake();
        _bikeAudio.IsTurnBack();
        // Left input gives -179, anything else gives 179, and reverse torque flips the sign. Using
        // 179 instead of 180 makes the Slerp take the chosen side.
        int direction = PlayerInput.GetValue<float>(PlayerActions.NewHorizontal) < 0 ? -179 : 179;
        direction = _bikeController.isReverseTorque ? -direction : direction;
        Quaternion targetRotation = Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y + direction, transform.eulerAngles.z);

        // Runs until the signed yaw gap is under 2 degrees.
        while (Mathf.Abs(NormalizeAngle(transform.eulerAngles.y) - NormalizeAngle(targetRotation.eulerAngles.y)) >= 2)
        {
            int currentDirection = PlayerInput.GetValue<float>(PlayerActions.NewHorizontal) < 0 ? -179 : 179;
            currentDirection = _bikeController.isReverseTorque ? -currentDirection : currentDirection;
            // Changing the steering side or the reverse state mid-turn stops the turn where it is.
            if (currentDirection != direction) break;
            // Each step covers a fixed fraction of the remaining gap, so the turn slows as it
            // nears the target.
            _rigidbody.MoveRotation(Quaternion.Slerp(transform.rotation, targetRotation, _rotationSpeed * Time.fixedDeltaTime));
            yield return new WaitForFixedUpdate();
        }
        // Clearing the handle allows the next press to start another turn.
        _coroutine = null;
    }
    private float NormalizeAngle(float angle)
    {
        if (angle > 180f) return angle - 360f;
        return angle;
    }
}
