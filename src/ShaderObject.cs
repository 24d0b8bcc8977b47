/*
 * Fades the renderer's "Transparency" value toward 0.5 while ChangeTransparency reports the player
 * hidden behind this object, and back toward 1 once a sphere cast from the camera reaches the
 * player. While faded, the object is moved to layer 3; its original layer comes back when the
 * player is visible again.
 */
using UnityEngine;


public class ShaderObject : MonoBehaviour
{
    [HideInInspector]
    public Transform Camera;
    [HideInInspector]
    public Transform Player;
    [HideInInspector]
    public bool IsPlayerNotVisible;
    [HideInInspector]
    public float radius;

    private Renderer _renderer;

    private float _targetTransparency = 1f;
    private int _defaultLayer;

    private void Start()
    {
        _renderer = GetComponent<Renderer>();
        _defaultLayer = gameObject.layer;
        gameObject.layer = 3;
    }

    private void Update()
    {
        Vector3 direction = (Player.position + Vector3.up * 1.25f) - Camera.position;
        // Uses no layer mask and unlimited range, so whatever the cast hits first decides whether
        // the player counts as visible.
        if (Physics.SphereCast(Camera.position, radius, direction, out RaycastHit hit))
        {
            if (hit.transform.CompareTag("Player"))
            {
                _targetTransparency = 1f;

                IsPlayerNotVisible = false;
                gameObject.layer = _defaultLayer;
            }
        }

        if (IsPlayerNotVisible)
        {
            gameObject.layer = 3;
            _targetTransparency = 0.5f;
        }

        // Eases at 5 * deltaTime, so each fade approaches its target gradually instead of
        // switching at once.
        _renderer.material.SetFloat("Transparency", Mathf.Lerp(_renderer.material.GetFloat("Transparency"), _targetTransparency, 5f * Time.deltaTime));
    }
}
