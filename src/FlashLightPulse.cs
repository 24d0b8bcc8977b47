/*
 * Pulses a light between two intensities with coroutines and fades it out on request. StartFlash
 * turns the light on and runs PingPong, which keeps alternating ChangeTo calls until _isOff is
 * set. OffToStart and OffToEnd set that flag and replace the current routine with OffRoutine,
 * which moves the intensity to one end value and then turns the light off.
 */
using System.Collections;
using UnityEngine;

public class FlashLight : MonoBehaviour
{
    [SerializeField] private Light _light;
    [SerializeField] private float _startIntensity;
    [SerializeField] private float _endIntensity = 1f;
    [SerializeField] private float _changeSpeed = 1f;

    private Coroutine _currentRoutine;
    private bool _isOff = false;

    public void StartFlash()
    {
        _light.gameObject.SetActive(true);
        StopAllCoroutines();
        _isOff = false;

        _currentRoutine = StartCoroutine(PingPong());
    }

    private IEnumerator PingPong()
    {
        while (!_isOff)
        {
            yield return ChangeTo(_endIntensity);
            yield return ChangeTo(_startIntensity);
        }
    }

    private IEnumerator ChangeTo(float targetIntensity)
    {
        while (!Mathf.Approximately(_light.intensity, targetIntensity))
        {
            // The step is scaled by frame time, so with _changeSpeed 1 a change from 0 to 1 takes
            // about one second.
            _light.intensity = Mathf.MoveTowards(_light.intensity, targetIntensity, _changeSpeed * Time.deltaTime);
            yield return null;
        }

        _light.intensity = targetIntensity;
        yield return null;
    }

    public void OffToStart()
    {
        _isOff = true;
        if (_currentRoutine != null) StopCoroutine(_currentRoutine);
        _currentRoutine = StartCoroutine(OffRoutine(_startIntensity));
    }
    public void OffToEnd()
    {
        _isOff = true;
        if (_currentRoutine != null) StopCoroutine(_currentRoutine);
        _currentRoutine = StartCoroutine(OffRoutine(_endIntensity));
    }

    private IEnumerator OffRoutine(float targetIntensity)
    {
        yield return ChangeTo(targetIntensity);
        StopAllCoroutines();
        _light.gameObject.SetActive(false);
    }
}
