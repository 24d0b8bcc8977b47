/*
 * Provides effects for an object that gets knocked down. It spawns smoke and sparks at set
 * transforms and plays a one-shot FMOD electric sound with random pitch. Hide waits three seconds,
 * removes the rigidbody and the listed colliders, fades the material's Transparency property, and
 * destroys the object.
 */
using System.Collections;
using FMODUnity;
using UnityEngine;

public class PullDownObject : MonoBehaviour
{
    [SerializeField] private GameObject _smokePrefab;
    [SerializeField] private Transform _smokeSpawnPosition;
    [SerializeField] private GameObject _sparksPrefab;
    [SerializeField] private Transform _sparksSpawnPosition;
    [SerializeField] private Collider[] _colliders;

    private Renderer _renderer;
    private Rigidbody _rigidbody;

    private void Awake()
    {
        _renderer = GetComponent<Renderer>();
        _rigidbody = GetComponent<Rigidbody>();
    }

    public void Smoke()
    {
        var go = Instantiate(_smokePrefab, _smokeSpawnPosition.parent);
        // Unparenting after the spawn leaves the smoke in world space, so it stays put when the
        // source moves or is destroyed, unlike the sparks, which remain parented.
        go.transform.parent = null;
        go.transform.position = _smokeSpawnPosition.position;
    }

    public void Sparks()
    {
        var sparks = Instantiate(_sparksPrefab, _sparksSpawnPosition.parent);
        sparks.transform.position = _sparksSpawnPosition.position;
    }


    public void Hide()
    {
        StartCoroutine(HideCoroutine());
    }

    private IEnumerator HideCoroutine()
    {
        yield return new WaitForSeconds(3f);

        Destroy(_rigidbody);
        for (int i = 0; i < _colliders.Length; i++)
        {
            Destroy(_colliders[i]);
        }


        Material mat = _renderer.material;
        // t runs from 2 down to 0 over about two seconds, so Transparency goes from 1 to 0;
        // halfway through, t = 1 gives 0.5.
        for (float t = 2; t >= 0; t -= Time.deltaTime)
        {
            mat.SetFloat("Transparency", Mathf.Lerp(0, 1, t / 2));
            yield return null;
        }

        // The copy is not destroyed with the object.
        Destroy(mat);
        Destroy(gameObject);
    }

    public void ElectricSound()
    {
        var electricSound = RuntimeManager.CreateInstance("event:/Map/Electric");
        electricSound.set3DAttributes(RuntimeUtils.To3DAttributes(_smokeSpawnPosition.position));
        electricSound.setPitch(UnityEngine.Random.Range(0.8f, 1.2f));
        electricSound.start();
        electricSound.release();
    }
}
