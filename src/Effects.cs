/*
 * Plays the rear-wheel smoke while there is any vertical input and the rear wheel is grounded, and
 * stops it otherwise.
 */
using UnityEngine;

public class Effects : MonoBehaviour
{
    [SerializeField] private WheelCollider _backWheelCollider;[Space(20)]
    [SerializeField] private ParticleSystem _moveSmoke;    
    
    private  float _newVertical;
    private void Update()
    {
        Input();
        MoveSmoke();
        
        void Input()
        {
            _newVertical = PlayerInput.GetValue<float>(PlayerActions.NewVertical);
        }
    }

    private void MoveSmoke()
    {
        if (_newVertical != 0 && _backWheelCollider.isGrounded)
        {
            // Checking isPlaying keeps the effect from restarting every frame.
            if (!_moveSmoke.isPlaying)
            {
                _moveSmoke.Play();
            }
        }
        else if (_moveSmoke.isPlaying)
        {
            _moveSmoke.Stop();
        }
    }
}
