/*
 * Makes the character blink for a set time and flags IsGhost meanwhile. StartGhostMode restarts
 * two coroutines that share _time. Timer advances it, and BlinkRoutine reads it to shorten the
 * blink interval, ending when it reaches the duration.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GhostMode : MonoBehaviour
{
    [SerializeField] private string _transparencyProperty = "Transparency";
    [SerializeField] private Renderer[] _renderers;
    [SerializeField] private float _minBlinkInterval = 0.05f;
    [SerializeField] private float _maxBlinkInterval = 0.5f;

    public bool IsGhost;

    private Coroutine _blinkCoroutine;
    private float _time;

    private void Start()
    {
        IsGhost = false;
    }

    public void StartGhostMode(float duration)
    {
        StopAllCoroutines();
        // Timer must start first because it resets _time before BlinkRoutine first reads it;
        // otherwise a repeat call would see the old finished time and end at once.
        StartCoroutine(Timer(duration));
        StartCoroutine(BlinkRoutine(duration));
    }
    private IEnumerator BlinkRoutine(float duration)
    {
        IsGhost = true;
        bool visible = true;

        while (_time < duration)
        {
            float t = _time / duration;
            // Blinks speed up: with the 0.5 and 0.05 defaults, each fade lasts 0.275 seconds
            // halfway through.
            float interval = Mathf.Lerp(_maxBlinkInterval, _minBlinkInterval, t);

            float currentValue = visible ? 0.3f : 1f;
            float targetValue = visible ? 1f : 0.3f;

            float timer = 0f;
            while (timer < interval)
            {
                timer += Time.deltaTime;
                float progress = timer / interval;
                SetTransparency(Mathf.Lerp(currentValue, targetValue, progress));
                yield return null;
            }

            visible = !visible;
            yield return null;
        }

        SetTransparency(1f);
        _blinkCoroutine = null;
        IsGhost = false;
    }
    private void SetTransparency(float value)
    {
        foreach (Renderer renderer in _renderers)
        {
            foreach (Material material in renderer.materials)
            {
                material.SetFloat(_transparencyProperty, value);
            }
        }
    }
    private IEnumerator Timer(float duration)
    {
        _time = 0;

        while (_time < duration)
        {
            _time += Time.deltaTime;
            yield return null;
        }
        // Pins the last frame's overshoot to exactly the duration.
        _time = duration;
    }
}
