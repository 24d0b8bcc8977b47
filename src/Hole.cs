/*
 * Drops a spawn hole onto the ground beneath the navmesh point nearest its Mob, with a particle
 * burst and pitched spawn sound. StartSetup runs once, from Start or the first AppearanceHole
 * call, whichever comes first. AppearanceHole restarts both effects and sets Transparency to 1 on
 * every hole material.
 */
using FMOD.Studio;
using FMODUnity;
using UnityEngine;
using UnityEngine.AI;

public class Hole : MonoBehaviour
{
    /// <summary>
    /// Mob and Pitch must be assigned before StartSetup runs, since it reads both.
    /// </summary>
    [HideInInspector] public ZoneAI Mob;
    [HideInInspector] public float Pitch;

    private Renderer _holeRenderer;
    public ParticleSystem _particleSystem;
    private Vector3 _mobSpawnPosition;

    private Coroutine _hidingHoleCoroutine;
    private EventInstance _sound;

    private void Start()
    {
        // Skipped when AppearanceHole has already run it.
        if (_holeRenderer == null)
        {
            StartSetup();
        }
    }

    public void AppearanceHole()
    {
        StopAllCoroutines();
        _hidingHoleCoroutine = null;

        if (_holeRenderer == null)
        {
            StartSetup();
        }
            
        _particleSystem.Play();
        // Cuts off the previous spawn sound so repeat appearances never stack it.
        _sound.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        _sound = RuntimeManager.CreateInstance("event:/Map/Mushroom Spawn");
        _sound.set3DAttributes(transform.To3DAttributes());
        _sound.setPitch(Pitch);
        _sound.start();
        _sound.release();
        
        foreach (var material in _holeRenderer.materials)
        {
            material.SetFloat("Transparency", 1f);
        }
    }

    private void StartSetup()
    {
        _holeRenderer = transform.GetChild(1).GetComponent<Renderer>();
        _particleSystem = transform.GetChild(0).GetComponent<ParticleSystem>();
        _particleSystem.Play();
        _sound = RuntimeManager.CreateInstance("event:/Map/Mushroom Spawn");
        _sound.set3DAttributes(transform.To3DAttributes());
        _sound.setPitch(Pitch);
        _sound.start();
        _sound.release();
        
        // Searches within 10 units of the mob; if nothing is found, _mobSpawnPosition keeps its
        // earlier value.
        if (NavMesh.SamplePosition(Mob.transform.position, out var hit, 10f, NavMesh.AllAreas))
        {
            _mobSpawnPosition = hit.position;
        }
        
        Physics.Raycast(_mobSpawnPosition, Vector3.down, out var rayHit );

        transform.parent = null;
        transform.position = rayHit.point;
        // Turns the hole so its up axis matches the ground normal while keeping its heading.
        transform.rotation = Quaternion.FromToRotation(transform.up, rayHit.normal) * transform.rotation;
    }
}
