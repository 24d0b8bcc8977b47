/*
 * On its first frame, plays the ParticleSystem on this object's first child, which Awake caches.
 */
using UnityEngine;

public class AnimationHole : MonoBehaviour
{
    private ParticleSystem _particleSystem;

    private void Awake()
    {
        _particleSystem = transform.GetChild(0).GetComponent<ParticleSystem>();
    }

    private void Start()
    {
        _particleSystem.Play(); 
    }
}
