/*
 * Starts a released FMOD sound for each listed collider with pending hits, taking a random path
 * and pitch. It consumes one count per collider per frame, so several pending hits play over
 * successive frames.
 */
using FMODUnity;
using UnityEngine;

public class CollisionSounds : MonoBehaviour
{
    [SerializeField] private string[] _soundPaths;
    [SerializeField] private float _minPitch = 0.8f;
    [SerializeField] private float _maxPitch = 1.2f;

    [SerializeField] private CollisionCollider[] _collisionColliders;

    private void Update()
    {
        foreach (var item in _collisionColliders)
        {
            if(item.OnCollisionCount > 0)
            {
                item.ReduceOnCollisionCount();
                FMOD.Studio.EventInstance instance = RuntimeManager.CreateInstance(_soundPaths[Random.Range(0, _soundPaths.Length)]);
                instance.set3DAttributes(transform.position.To3DAttributes());
                instance.setPitch(Random.Range(_minPitch, _maxPitch));
                instance.start();
                instance.release();
            }
        }
    }
}
