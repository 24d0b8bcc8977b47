using System.Collections;
using UnityEngine;

/// <summary>
/// Physics swing door. After the player pushes it, it counts sign flips of its yaw through the
/// closed position and then snaps shut.
/// </summary>
public class Door : MonoBehaviour
{
    [SerializeField]
    private int _countSwinging;
    [SerializeField]
    private float _closedAngle;

    private Rigidbody _rigidbody;
    private int _counter;
    private bool _isActiveCountdownCoroutine;
    private float _lastAngle;

    private void Awake()
    {
        _rigidbody = GetComponent<Rigidbody>();
    }

    private void Update()
    {
        // A non-kinematic body is kept awake so the joint keeps swinging and does not go to sleep.
        if(!_rigidbody.isKinematic)
        {
            _rigidbody.WakeUp();
        }

        if (!_isActiveCountdownCoroutine && Mathf.Abs(Mathf.DeltaAngle(transform.eulerAngles.y, _closedAngle)) > 1)
        {
            _rigidbody.isKinematic = false;
            // Outside a countdown, the door snaps shut once it crosses the closed angle. That
            // shows as the normalized yaw changing sign since the last frame it was free here, more
            // than a degree from closed, so a frame within that degree past closed does not hide it.
            if (Mathf.Abs(Mathf.DeltaAngle(transform.eulerAngles.y, _closedAngle)) < 1 || NormalizeAngle(transform.eulerAngles.y) * _lastAngle < 0)
            {
                _rigidbody.isKinematic = true;
                transform.eulerAngles = new Vector3(transform.eulerAngles.x, NormalizeAngle(_closedAngle), transform.eulerAngles.z);
            }

            _lastAngle = NormalizeAngle(transform.eulerAngles.y);
        }
    }

    private void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            StopAllCoroutines();
            StartCoroutine(CountdownCoroutine());
        }
    }

    private IEnumerator CountdownCoroutine()
    {
        _isActiveCountdownCoroutine = true;
        _counter = 0;

        // The door must first open past the closed angle plus 10 degrees before any swing is
        // counted.
        while (Mathf.Abs(NormalizeAngle(transform.eulerAngles.y)) < NormalizeAngle(_closedAngle + 10))
        {
            yield return null;
        }

        float lastAngle = NormalizeAngle(transform.eulerAngles.y);
        
        while (_counter < _countSwinging)
        {
            // A sign change in the normalized yaw counts as one pass through zero. After each pass
            // the code waits until the door is open past the threshold again.
            if (NormalizeAngle(transform.eulerAngles.y) * lastAngle < 0)
            {
                _counter++;
                while (Mathf.Abs(NormalizeAngle(transform.eulerAngles.y)) < NormalizeAngle(_closedAngle + 10) && _counter < _countSwinging)
                {
                    yield return null;
                }
            }

            lastAngle = NormalizeAngle(transform.eulerAngles.y);

            yield return null;
        }

        // After _countSwinging passes, the door is frozen, its yaw is set to the closed angle and it
        // keeps no side, so once freed again it opens either way without snapping at once.
        _rigidbody.isKinematic = true;
        transform.eulerAngles = new Vector3(transform.eulerAngles.x, NormalizeAngle(_closedAngle), transform.eulerAngles.z);
        _lastAngle = 0;

        _isActiveCountdownCoroutine = false;
    }

    /// <summary>
    /// Maps 0 to 360 onto -180 to 180. For example, 350 becomes -10, so the sign shows the side.
    /// </summary>
    private float NormalizeAngle(float angle)
    {
        return angle > 180 ? angle - 360 : angle;
    }

    /// <summary>
    /// Ignored while a countdown runs, so the trigger cannot interrupt the swing count.
    /// </summary>
    public void SetKinematic(bool value)
    {
        if(!_isActiveCountdownCoroutine)
        {
            _rigidbody.isKinematic = value;
            _rigidbody.WakeUp();
        }
    }
}
