/*
 * Plays the stomp sound with a random pitch from 0.9 to 1.1.
 */
using UnityEngine;

public class Stomping : MonoBehaviour
{
    [SerializeField] private AudioSource audi;

    public void Stomp()
    {
        audi.pitch = Random.Range(0.9f, 1.1f);
        audi.Play();
    }
}
