/*
 * Keeps a rigidbody asleep from Awake until the first collision, then wakes it, fires the
 * configured events only once and disables this component.
 */
using UnityEngine;
using UnityEngine.Events;

public class SleepRigidbody : MonoBehaviour
{
    [SerializeField] private Rigidbody _rigidbody;
    [SerializeField] private UnityEvent _wakeUpActions;
    private int _countCollisions = 0;

    private void Awake()
    {
        _rigidbody.Sleep();
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (_countCollisions > 0) return;
        _countCollisions++;
        _rigidbody.WakeUp();
        _wakeUpActions?.Invoke();
        enabled = false;
    }
}
