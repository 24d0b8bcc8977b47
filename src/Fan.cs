/*
 * Yaws a fan toward the bike while the bike is within _detectionDistance. While a ray from the
 * fan's mouth reaches the player, the fan pushes distance-scaled values into the bike's forward
 * and backward bonus lists. Update drives it all each frame: it starts Rotation once on entering
 * range and starts or stops FanForce by the ray result. On leaving range it also stops rotation,
 * hides the mouth and clears the bonus. Touching the fan's trigger removes the bonus and enables
 * the Explosion component on the same object.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class Fan : MonoBehaviour
{
    [SerializeField] private float _detectionDistance;
    [SerializeField] private float _rotateSpeed;
    [SerializeField] private float _radiusFan;
    [SerializeField] private float _addSpeed;

    [SerializeField] private GameObject _mouth;
    [SerializeField] private LayerMask _layerMask;

    private BikeController _bikeController;
    private Animator _animator;
    private Explosion _explosion;
    private Coroutine _rotationCoroutine;
    private Coroutine _fanForceCoroutine;
    private Bonus _forwardBonusSpeeds;
    private Bonus _backwardBonusSpeeds;

    private void Awake()
    {
        _bikeController = FindObjectOfType<BikeController>();
        _animator = transform.GetChild(0).GetComponent<Animator>();
        _explosion = GetComponent<Explosion>();
    }
    
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            StopFanForce();
            _explosion.enabled = true;
        }
    }
    
    private void Update()
    {
        if (Vector3.Distance(transform.position, _bikeController.transform.position) <= _detectionDistance)
        {
            // The coroutine handle doubles as a running flag, so rotation starts only once per
            // stay in range.
            if (_rotationCoroutine == null)
            {
                _rotationCoroutine = StartCoroutine(Rotation());
            }

            // Aims from the mouth, not the fan's pivot, at a point 1.5 units above the bike along
            // its up axis.
            var direction = _bikeController.transform.position + _bikeController.transform.up * 1.5f - _mouth.transform.position;
            var rayDirection = Quaternion.LookRotation(direction.normalized, _mouth.transform.up) * Vector3.forward;
            // Anything on _layerMask between mouth and bike blocks the airflow; a miss or a
            // non-player hit removes the bonus.
            if (Physics.Raycast(_mouth.transform.position, rayDirection, out var hit, _detectionDistance, _layerMask))
            {
                if (hit.transform.CompareTag("Player"))
                {
                    if (_fanForceCoroutine == null)
                    {
                        _fanForceCoroutine = StartCoroutine(FanForce());
                    }
                }
                else
                {
                    StopFanForce();
                }
            }
            else
            {
                StopFanForce();
            }
        }
        else
        {
            if (_rotationCoroutine != null)
            {
                StopCoroutine(_rotationCoroutine);
                _rotationCoroutine = null;
                _mouth.SetActive(false);
            }

            StopFanForce();
            _animator.SetBool("Fan", false);
        }
    }

    private IEnumerator Rotation()
    {
        _animator.SetBool("FanSlope", true);
        _animator.SetBool("Fan", true);
        _mouth.SetActive(true);
        while (true)
        {
            // Target is one unit above the bike, flattened onto the fan's own plane so the fan
            // only turns around its up axis.
            var direction = Vector3.ProjectOnPlane(_bikeController.transform.position + _bikeController.transform.up - transform.position, transform.up).normalized;
            var targetRotation = Quaternion.LookRotation(direction, transform.up);
            // First loop eases in with Slerp until within 1 degree; the second loop then snaps
            // straight to the target every frame.
            if (Quaternion.Angle(transform.rotation, targetRotation) <= 1f)
            {
                break;
            }
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * _rotateSpeed);
            yield return null;
        }
        while (true)
        {
            var direction = Vector3.ProjectOnPlane(_bikeController.transform.position + _bikeController.transform.up - transform.position, transform.up).normalized;
            transform.rotation = Quaternion.LookRotation(direction, transform.up);
            yield return null;
        }
    }

    private IEnumerator FanForce()
    {
        // Entries start at zero and are fetched with Last, relying on Add appending them at the
        // end of each list.
        _bikeController.ForwardBonus.Add(new Bonus{bonusName = "FanForce", addValue = 0f});
        _bikeController.BackwardBonus.Add(new Bonus{bonusName = "FanForce", addValue = 0f});
        _forwardBonusSpeeds = _bikeController.ForwardBonus.Last();
        _backwardBonusSpeeds = _bikeController.BackwardBonus.Last();
        while (true)
        {
            var dot = Vector3.Dot(transform.forward.normalized, _bikeController.transform.forward.normalized);
            var distance = Vector3.Distance(transform.position, _bikeController.transform.position);
            // Falls linearly from full at the fan to zero at _detectionDistance and carries the
            // facing sign: _addSpeed 10, dot 1 at half range gives 5, while facing against the fan
            // gives a negative value.
            _forwardBonusSpeeds.addValue = _addSpeed * dot * (1 - Mathf.Clamp01(distance / _detectionDistance));
            // Backward bonus is set only while facing against the fan, and falls to 0 once dot
            // turns positive.
            if (dot < 0)
            {
                // With dot -0.5 at half range: 10 × 0.5 × 0.5 = 2.5.
                _backwardBonusSpeeds.addValue = _addSpeed * -dot * (1 - Mathf.Clamp01(distance / _detectionDistance));
            }
            else
            {
                _backwardBonusSpeeds.addValue = 0f;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Removes the pair of entries that this fan's FanForce added, not another fan's.
    /// </summary>
    private void StopFanForce()
    {
        // Because the handle is cleared, repeated calls every frame out of range do nothing after
        // the first.
        if (_fanForceCoroutine != null)
        {
            StopCoroutine(_fanForceCoroutine);
            _fanForceCoroutine = null;
            // By reference: Bonus equality is by name and value, which two fans may share.
            _bikeController.ForwardBonus.RemoveAll(x => ReferenceEquals(x, _forwardBonusSpeeds));
            _bikeController.BackwardBonus.RemoveAll(x => ReferenceEquals(x, _backwardBonusSpeeds));
        }
    }
}
