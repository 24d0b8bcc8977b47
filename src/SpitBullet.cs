/*
 * Lobs a projectile toward a randomly spread point near the bike, using the lower launch angle
 * that reaches it at speed _force. On contact with anything except a ghosted player or a
 * NoReactionBullet, it damages a hit player. It then spawns an explosion aligned to the ground,
 * shakes the camera if close, plays a sound and destroys itself.
 */
using FMODUnity;
using UnityEngine;

public class SpitBullet : MonoBehaviour
{
	[SerializeField] private float _force;
	[SerializeField] private float _spreadRadius;
	[SerializeField] private float _damage;
    [SerializeField] private float _ghostSeconds;
    [SerializeField] private float _radiusShake;

	[SerializeField] private GameObject _bulletExplosion;

	private Rigidbody _rb;
	private GhostMode _ghostMode;
	private Timer _timer;
	private BikeController _bikeController;
	private CameraShake _cameraShake;
	
	/// <summary>
	/// Must be called right after spawning, since references are set here rather than in Awake.
	/// </summary>
	public void Initialization()
	{
		_rb = GetComponent<Rigidbody>();
		_timer = FindFirstObjectByType<Timer>();
		_ghostMode = FindFirstObjectByType<GhostMode>();
		_bikeController = FindFirstObjectByType<BikeController>();
		_cameraShake = FindFirstObjectByType<CameraShake>();
		var target = _bikeController.transform.position + _bikeController.transform.up + Random.insideUnitSphere * _spreadRadius;
		
		CalculateLaunchAngles(_rb.position, target, _force, out var lowAngle, out var highAngle);
		var angle = lowAngle;
		var directionToTarget = new Vector3(target.x - _rb.position.x, 0f, target.z - _rb.position.z).normalized;
		// With the target along +z the axis is -x, and a positive angle about it tilts the shot
		// upward.
		var launchDirection = Quaternion.AngleAxis(angle, Vector3.Cross(directionToTarget, Vector3.up)) * directionToTarget;
		// VelocityChange adds _force of velocity regardless of mass, matching the speed the angle
		// was solved for.
		_rb.AddForce(launchDirection * _force, ForceMode.VelocityChange);
	}
	
	private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Player") && _ghostMode.IsGhost || other.CompareTag("NoReactionBullet"))
        {
            return;
        }

        if (other.CompareTag("Player"))
        {
	        Debug.Log(true);
            _ghostMode.StartGhostMode(_ghostSeconds);
            _timer.Damage(_damage);
        }

        StopAllCoroutines();

        var explosion = Instantiate(_bulletExplosion);
        explosion.transform.position = transform.position;
        // Vector2.down converts to (0, -1, 0); the explosion faces along the ground normal below.
        if (Physics.Raycast(transform.position, Vector2.down, out var hit))
        {
            explosion.transform.rotation = Quaternion.LookRotation(hit.normal);
        }

        if (Vector3.Distance(transform.position, _bikeController.transform.position) < _radiusShake)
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

    public void CalculateLaunchAngles(Vector3 start, Vector3 target, float speed, out float lowAngle, out float highAngle) {
	    float gravity = Mathf.Abs(Physics.gravity.y);

	    Vector3 delta = target - start;
	    float yOffset = delta.y;
	    float lateralDistance = new Vector2(delta.x, delta.z).magnitude;	    
	    float v2 = speed * speed;
	    float v4 = v2 * v2;
	    
	    // Gives tan θ = (v² ± √discriminant) / (g·x); v 10, g 9.81, x 5, y 0 yields about 14.7°
	    // and 75.3°. When the discriminant is negative the target is out of reach, and both angles
	    // fall back to 45°.
	    float discriminant = v4 - gravity * (gravity * lateralDistance * lateralDistance + 2 * yOffset * v2);
	    if (discriminant < 0) {
		    lowAngle = highAngle = 45f;
		    return; 
	    }
	    
	    float sqrt = Mathf.Sqrt(discriminant);

	    float tanTheta1 = (v2 + sqrt) / (gravity * lateralDistance);
	    float tanTheta2 = (v2 - sqrt) / (gravity * lateralDistance);

	    lowAngle = Mathf.Atan(tanTheta2) * Mathf.Rad2Deg;
	    highAngle = Mathf.Atan(tanTheta1) * Mathf.Rad2Deg;
	}
}
