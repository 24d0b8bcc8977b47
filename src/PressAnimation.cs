/*
 * Plays a short press pulse on an action image and then invokes a callback. Animate stops any
 * running coroutine on this component before starting a new one, so a repeated press restarts the
 * pulse. When added through AddComponent on an active object, OnEnable runs before
 * TuneForAnimation assigns the image, which is why TuneForAnimation also captures the default and
 * press scales.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public partial class PressAnimation : MonoBehaviour, IActionOnKeyAnimation
{
    [SerializeField] private ActionOnKey _actionOnKey;
    [SerializeField] private Image _actionImage;
    private Image _pressAnimationImage;
    private Material _pressAnimationMaterial;

    [SerializeField] private float _duration = 0.3f;
    [SerializeField] private Vector3 _actionImageScale = new Vector3(0.8f, 0.8f, 0.8f);
    private Vector3 _defaultScale;

    [SerializeField] private float _minAlpha = 0f;
    [SerializeField] private float _maxAlpha = 1f;

    private Vector3 _pressScale;

    private void OnEnable()
    {
        _pressAnimationImage = GetComponent<Image>();
        _pressAnimationMaterial = _pressAnimationImage.material;

        if (_actionImage != null)
        {
            _defaultScale = _actionImage.transform.localScale;
            _pressScale = _defaultScale + new Vector3(0.1f, 0.1f, 0);
        }
    }


    public void TuneForAnimation(ActionOnKey actionOnKey, Image actionImage, Vector3 actionImageScale)
    {
        _actionOnKey = actionOnKey;
        _actionImage = actionImage;
        _actionImageScale = actionImageScale;
        _defaultScale = actionImage.transform.localScale;
        _pressScale = _defaultScale + new Vector3(0.1f, 0.1f, 0);
    }

    public void Animate(Action action)
    {
        StopAllCoroutines();
        StartCoroutine(PressAnimationCoroutine(action));
    }

    private IEnumerator PressAnimationCoroutine(Action action)
    {
        _actionImage.transform.localScale = _actionImageScale;
        float elapsedTime = 0f;

        // Recomputed on each run from the pressed scale, overriding the value derived from the
        // default scale.
        _pressScale = _actionImageScale + new Vector3(0.1f, 0.1f, 0);

        _pressAnimationMaterial.SetFloat("_Alpha", _maxAlpha);

        while (elapsedTime < _duration)
        {
            float t =
                Mathf.SmoothStep(0,
                    1, elapsedTime / _duration); //делает анимацию не линейной (ускоряется и снижается в соответствии с скоростью)

            // With _duration 0.3, elapsed 0.15 gives t 0.5, so with default fields alpha is 0.5
            // and scale is 0.85, 0.85, 0.8.
            _pressAnimationMaterial.SetFloat("_Alpha", Mathf.Lerp(_maxAlpha, _minAlpha, t));

            _actionImage.transform.localScale = Vector3.Lerp(_actionImageScale, _pressScale, t);

            // Unscaled time keeps the press working while timeScale is zero.
            elapsedTime += Time.unscaledDeltaTime;

            yield return null;
        }

        _pressAnimationMaterial.SetFloat("_Alpha", _minAlpha); 
        _actionImage.transform.localScale = _pressScale;

        // The image ends at its default scale and full alpha before the callback fires, roughly
        // _duration after Animate.
        _actionImage.transform.localScale = _defaultScale;
        _pressAnimationMaterial.SetFloat("_Alpha", _maxAlpha); 

        action?.Invoke();
    }
}
