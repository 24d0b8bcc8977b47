/*
 * Triggers once the bike comes within _detectionDistance. It raises this object by _jumpHeight
 * along its up axis, then checks whether its third child's renderer lies inside the camera
 * frustum. If so, it shows a full white screen, holds it two seconds and fades it out. Either way
 * the object then destroys itself.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Flash : MonoBehaviour
{
    [SerializeField] private float _detectionDistance;
    [SerializeField] private float _jumpHeight;
    [SerializeField] private float _jumpSpeed;
    [SerializeField] private float _hideSpeed;
    
    private Image _whiteScreen;
    private Transform _player;
    private Camera _camera;
    private Renderer _renderer;

    private Coroutine _jumpCoroutine;

    private void Awake()
    {
        _whiteScreen = FindObjectOfType<WhiteScreen>().GetComponent<Image>();
        _player = FindObjectOfType<BikeController>().transform;
        _camera = FindObjectOfType<CameraCollider>().GetComponent<Camera>();
        _renderer = transform.GetChild(2).GetComponent<Renderer>();
    }

    private void Update()
    {
        if (Vector3.Distance(transform.position, _player.position) <= _detectionDistance)
        {
            // The handle is never cleared, so the jump runs once per object.
            if (_jumpCoroutine == null)
            {
                _jumpCoroutine = StartCoroutine(Jump());
            }
        }
    }

    private IEnumerator Jump()
    {
        var targetPosition = transform.position + transform.up * _jumpHeight;

        while (Vector3.Distance(transform.position, targetPosition) > 0.1f)
        {
            // Lerp toward a fixed target covers a share of the remaining gap each frame, so the
            // rise slows near the top and ends within 0.1 units.
            transform.position = Vector3.Lerp(transform.position, targetPosition, _jumpSpeed * Time.deltaTime);
            yield return null;
        }

        if (IsVisibleFromCamera(_renderer, _camera))
        {
            // Color.white also sets alpha to 1.
            _whiteScreen.color = Color.white;
            yield return new WaitForSeconds(2f);

            while (_whiteScreen.color.a > 0.01f)
            {
                var color = _whiteScreen.color;
                // Alpha drops by _hideSpeed per second; a _hideSpeed of 0.5 fades from 1 in about
                // two seconds.
                color.a = Mathf.MoveTowards(color.a, 0f, _hideSpeed * Time.deltaTime);
                _whiteScreen.color = color;
                yield return null;
            }
        }
        
        Destroy(gameObject);
    }

    public bool IsVisibleFromCamera(Renderer renderer, Camera camera)
    {
        // Only the renderer's bounding box is tested against the frustum planes; nothing in front
        // of it is considered.
        var planes = GeometryUtility.CalculateFrustumPlanes(camera);
        return GeometryUtility.TestPlanesAABB(planes, renderer.bounds);
    }
}
