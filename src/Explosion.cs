/*
 * Applies a knockback and speed boost when the player stays in this trigger while ghost mode is
 * off. It also takes _subtractingSeconds off the Timer, plays a detached burst and a pitched 3D
 * sound, sets the Ramble pulse, starts ghost mode and destroys itself.
 */
using FMODUnity;
using UnityEngine;

public class Explosion : MonoBehaviour
{
    [SerializeField] private Vector3 _ramble;
    [SerializeField] private float _explosionForce;
    [SerializeField] private float _boomPitch;
    [SerializeField] private int _subtractingSeconds;
    [SerializeField] private float _ghostSeconds;

    [SerializeField] private ParticleSystem _explosionParticleSystem;

    private Timer _timer;
    private GhostMode _ghostMode;
    private void Start()
    {
        _timer = FindFirstObjectByType<Timer>();
        _ghostMode = FindFirstObjectByType<GhostMode>();
    }
    
    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Player") && !_ghostMode.IsGhost)
        {
            // Normalized, so ExternalSpeed grows by exactly _explosionForce unless the two
            // positions coincide and the vector becomes zero.
            var from = (other.transform.position - transform.position).normalized;
            CharacterImpact.ExternalForces -= _explosionForce * from;
            CharacterImpact.ExternalSpeed += _explosionForce * from.magnitude;
            _timer.Damage(_subtractingSeconds);

            // Unparented so the burst keeps playing after this object is destroyed.
            _explosionParticleSystem.transform.parent = null;
            _explosionParticleSystem.Play();

            var eventInstance = RuntimeManager.CreateInstance("event:/Map/Mushroom Boom");
            eventInstance.set3DAttributes(transform.To3DAttributes());
            eventInstance.setPitch(_boomPitch);
            eventInstance.start();
            eventInstance.release();

            Ramble.RamblePulse = _ramble;

            // Ghost mode starts before Destroy, so any other Explosion the player overlaps skips
            // its hit.
            _ghostMode.StartGhostMode(_ghostSeconds);
            
            Destroy(gameObject);
        }
    }
}
