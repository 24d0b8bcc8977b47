/*
 * On player contact, it starts the scene's TripEffect and destroys itself, so each pickup fires
 * once.
 */
using UnityEngine;

public class Trip : MonoBehaviour
{
    private TripEffect _tripEffect;

    private void Awake()
    {
        _tripEffect = FindObjectOfType<TripEffect>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            _tripEffect.StartTrip();
            Destroy(gameObject);
        }
        
    }
}
