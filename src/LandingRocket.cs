/*
 * Shot lifts the rocket two units straight up. It then homes on a point one unit above the player,
 * with move and turn speeds easing from start to end values over _changeSpeedTime. On touching any
 * trigger except a ghosted player or a NoReactionBullet, it damages a hit player. It then detaches
 * its explosion, shakes the camera if close, plays a sound and destroys itself.
 */
using System.Collections;
using FMODUnity;
using UnityEngine;

public class LandingRocket : MonoBehaviour
{
    [SerializeField] private float _startMoveSpeed;
    [SerializeField] private float _endMoveSpeed;
    [SerializeField] private float _startRotateSpeed;
    [SerializeField] private float _endRotateSpeed;
    [SerializeField] private float _changeSpeedTime;
    [SerializeField] private float _ghostSeconds;
    [SerializeField] private float _damage;
    [SerializeField] private float _radiusShake;
    
	[SerializeField] private GameObject _explosion;
	
    private float _currentMoveSpeed;
    private float _currentRotateSpeed;

    private Rigidbody _rb;
    private GhostMode _ghostMode;
    private Timer _timer;
    private CameraShake _cameraShake;
    
    private bool _isFollow;

    /// <summary>
    /// Shared by all rockets and set by the first to wake.
    /// </summary>
    private static Transform _player;
    
    private void Awake()
    {
        if (_player == null)
        {
            _player = FindFirstObjectByType<BikeController>().transform;
        }

        _rb = GetComponent<Rigidbody>();
        _timer = FindFirstObjectByType<Timer>();
        _ghostMode = FindFirstObjectByType<GhostMode>();
        _cameraShake = FindFirstObjectByType<CameraShake>();
    }
    
    private void OnTriggerEnter(Collider other)
    {
        // && binds tighter than ||, so this skips a player in ghost mode or anything tagged
        // NoReactionBullet.
        if (other.CompareTag("Player") && _ghostMode.IsGhost || other.CompareTag("NoReactionBullet"))
        {
            return;
        }
        
        if (other.CompareTag("Player"))
        {
            _ghostMode.StartGhostMode(_ghostSeconds);
            _timer.Damage(_damage);
        }

        StopAllCoroutines();
        _explosion.transform.parent = null;
        _explosion.SetActive(true);

        if (Vector3.Distance(transform.position, _player.position) < _radiusShake)
        {
            _cameraShake.StartRotationalShake(0.2f, 0.8f);
        }

        var eventInstance = RuntimeManager.CreateInstance("event:/Map/Mushroom Boom");
        eventInstance.set3DAttributes(transform.To3DAttributes());
        eventInstance.setPitch(1f);
        eventInstance.start();
        eventInstance.release();

        Destroy(gameObject);
    }

    public void Shot()
    {
        StartCoroutine(StartMove());
    }

    private IEnumerator StartMove()
    {
        var targetPosition = transform.position + Vector3.up * 2f;

        while (Vector3.Distance(transform.position, targetPosition) > 0.1f)
        {
            // One unit per second of physics time, so the 2-unit climb takes about two seconds.
            _rb.position = Vector3.MoveTowards(transform.position, targetPosition, 1f * Time.fixedDeltaTime);
            yield return new WaitForFixedUpdate();
        }

        StartFollow();
    }
    
    private void StartFollow()
    {
        _isFollow = true;
        StartCoroutine(ChangeSpeed());
    }
    
    private void FixedUpdate()
    {
        if (!_isFollow)
        {
            return;
        }
        
        var direction = _player.position + _player.up - transform.position;
        // Remaining rotation to face the target as angle and axis; values over 180 are wrapped, so
        // 270 becomes -90 and the rocket turns the short way.
        var rotate = Quaternion.LookRotation(direction.normalized) * Quaternion.Inverse(_rb.rotation);
        rotate.ToAngleAxis(out var angle, out var axis);
        
        if (angle > 180f)
        {
            angle -= 360f;
        }
        
        axis.Normalize();
        
        // Turn rate is proportional to the remaining error: 90 degrees at rotate speed 2 gives
        // about 3.14 rad/s, shrinking as the nose lines up.
        _rb.angularVelocity = _currentRotateSpeed * angle * Mathf.Deg2Rad * axis;
        _rb.linearVelocity = transform.forward * _currentMoveSpeed;
    }

    private IEnumerator ChangeSpeed()
    {
        var timer = 0f;
        while (timer < _changeSpeedTime)
        {
            timer += Time.deltaTime;
            // Clamped, so the last step lands exactly on the end speeds.
            var lerp = Mathf.Clamp01(timer / _changeSpeedTime);
            _currentMoveSpeed = Mathf.Lerp(_startMoveSpeed, _endMoveSpeed, lerp);
            _currentRotateSpeed = Mathf.Lerp(_startRotateSpeed, _endRotateSpeed, lerp);
            yield return null;
        }
    }
}
