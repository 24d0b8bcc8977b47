/*
 * Explodes on contact with a Player-tagged object or when Boom is called. It spawns the particle
 * effect and a one-shot sound at its position, then destroys its parent object, which takes this
 * object with it.
 */
using FMODUnity;
using UnityEngine;

public class Trash : MonoBehaviour
{
    [SerializeField] private ParticleSystem _boom;

    private Rigidbody _rigidbody;

    private void Awake()
    {
        _rigidbody = GetComponent<Rigidbody>();
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.transform.CompareTag("Player"))
        {
            Boom();
        }
    }

    public void Boom()
    {
        var boom = Instantiate(_boom);
        boom.transform.position = transform.position;

        var boomSound = RuntimeManager.CreateInstance("event:/Map/Box Boom");
        boomSound.set3DAttributes(RuntimeUtils.To3DAttributes(transform.position));
        boomSound.start();
        boomSound.release();

        Destroy(transform.parent.gameObject);
    }
}
