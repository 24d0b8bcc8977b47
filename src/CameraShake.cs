/*
 * Shakes the object's local rotation with random per-axis angles that die away along a fade curve,
 * then restores the rest rotation.
 */
using System.Collections;
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    [Header("Advanced Rotational Shake")]
    [SerializeField] private float _duration = 0.7f;
    [SerializeField] private float _magnitude = 10f;
    [SerializeField] private AnimationCurve _fadeCurve = AnimationCurve.EaseInOut(0, 1, 1, 0);

    [Header("Axis Settings")]
    [SerializeField] private bool _shakeX = true;
    [SerializeField] private bool _shakeY = true;
    [SerializeField] private bool _shakeZ = true;

    private Quaternion _originalRotation;
    private Coroutine _shakeCoroutine;

    public void StartRotationalShake(float duration, float magnitude)
    {
        // The arguments replace the serialized defaults for this and later shakes.
        _duration = duration;
        _magnitude = magnitude;
        if (_shakeCoroutine != null)
        {
            StopCoroutine(_shakeCoroutine);
            // Restoring before the restart lets the new shake capture the rest rotation rather
            // than a shaken one.
            transform.localRotation = _originalRotation;
        }
        _shakeCoroutine = StartCoroutine(RotationalShake());
    }
    private IEnumerator RotationalShake()
    {
        // Captured per shake; a shake interrupted mid-way has put its rest rotation back first.
        _originalRotation = transform.localRotation;
        float elapsed = 0f;

        // With a duration of zero or less, no frame shakes and the rotation is simply restored.
        while (elapsed < _duration)
        {
            // The default curve goes from 1 to 0, so halfway through with magnitude 10 the offsets
            // stay within about ±5 degrees.
            float currentMagnitude = _magnitude * _fadeCurve.Evaluate(elapsed / _duration);

            float x = _shakeX ? Random.Range(-1f, 1f) * currentMagnitude : 0f;
            float y = _shakeY ? Random.Range(-1f, 1f) * currentMagnitude : 0f;
            float z = _shakeZ ? Random.Range(-1f, 1f) * currentMagnitude : 0f;

            Quaternion shake = Quaternion.Euler(x, y, z);
            transform.localRotation = _originalRotation * shake;

            elapsed += Time.deltaTime;
            yield return null;
        }

        transform.localRotation = _originalRotation;
        _shakeCoroutine = null;
    }
}
