/*
 * Tells the player to turn back when the arrow points roughly opposite the camera's view. Past
 * _minAngle, a text placed at the arrow fades in while the arrow and its emission fade out; below
 * it, the text is hidden and the arrow fully restored.
 */
using TMPro;
using UnityEngine;

public class ArrowGoBack : MonoBehaviour
{
    [SerializeField] private Transform _arrow;
    [SerializeField] private Transform _camera;
    [SerializeField] private float _minAngle = 153;
    [SerializeField] private float _maxAngle = 166;

    TextMeshProUGUI _goBackText;
    Renderer _arrowRenderer;
    Color _emissionColor;

    void Start()
    {
        _goBackText = GetComponent<TextMeshProUGUI>();
        _arrowRenderer = _arrow.GetComponent<Renderer>();
        _emissionColor = _arrowRenderer.material.GetColor("_EmissionColor");
    }

    /// <summary>
    /// LateUpdate runs after Update and the coroutine steps of the frame, so the angle uses this
    /// frame's arrow rotation.
    /// </summary>
    void LateUpdate()
    {
        // Both forward vectors are rebuilt from yaw alone, so pitch has no effect on the angle.
        Vector3 arrowForward = Quaternion.Euler(0f, _arrow.eulerAngles.y, 0f) * Vector3.forward;
        Vector3 cameraForward = Quaternion.Euler(0f, _camera.eulerAngles.y, 0f) * Vector3.forward;
        Debug.DrawRay(_arrow.position, arrowForward, Color.green);

        float angle = Vector3.Angle(arrowForward, cameraForward);

        if (angle > _minAngle)
        {
            transform.parent.position = _arrow.position;
            _goBackText.transform.LookAt(_camera);

            Color textColor = _goBackText.color;
            // Text and arrow fade in opposite directions between 153 and 166 degrees by default:
            // at 159.5 both alphas are 0.5 and emission is halved; from 166 on, the text is opaque
            // and the arrow invisible.
            textColor.a = Mathf.InverseLerp(_minAngle, _maxAngle, angle);
            _goBackText.color = textColor;

            Color arrowColor = _arrowRenderer.material.color;
            arrowColor.a = Mathf.InverseLerp(_maxAngle, _minAngle, angle);
            _arrowRenderer.material.color = arrowColor;
            Color newEmissionColor = _emissionColor * arrowColor.a;
            _arrowRenderer.material.SetColor("_EmissionColor", newEmissionColor);
        }
        else
        {          
            Color textColor = _goBackText.color;
            textColor.a = 0;
            _goBackText.color = textColor;

            Color arrowColor = _arrowRenderer.material.color;
            arrowColor.a = 1;
            _arrowRenderer.material.color = arrowColor;
            _arrowRenderer.material.SetColor("_EmissionColor", _emissionColor);
        }
    }
}
