/*
 * Sets the brake-lever animator booleans from backward input, unless the bike is in reverse
 * torque.
 */
using UnityEngine;

public class TriggerPull : MonoBehaviour
{
    [SerializeField] private Animator _animator;
    [SerializeField] private BikeController _bikeController;
    private void Update()
    {
        if (PlayerInput.GetValue<float>(PlayerActions.NewVertical) < 0f && !_bikeController.isReverseTorque)
        {
            _animator.SetBool("Right brake", true);
            // Below speed 10 both levers are pulled; at or above 10, only the right one.
            if (_bikeController.CurrentSpeed < 10f)
            {
                _animator.SetBool("Left brake", true);
            }
        }
        else
        {
            _animator.SetBool("Right brake", false);
            _animator.SetBool("Left brake", false);
        }
    }
}
