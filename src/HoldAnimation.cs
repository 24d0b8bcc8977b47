/*
 * Fills an image and raises its material alpha while the bound key stays held, then invokes a
 * callback once the hold time has passed. Animate starts one coroutine and keeps its handle, so a
 * second call resets and stops the first run. Releasing the key early resets the visuals and drops
 * the callback. Settings come from TuneForAnimation, which InteractiveMenu calls right after
 * AddComponent, so Start reads the default scale from the already assigned action image.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HoldAnimation : MonoBehaviour, IActionOnKeyAnimation
{
    [SerializeField] private ActionOnKey _actionOnKey;
    [SerializeField] private Image _actionImage;
    [SerializeField] private Vector3 _actionImageScale = new Vector3(0.8f, 0.8f, 0.8f);
    private Image _holdAnimationImage;
    private Material _holdAnimationMaterial;
    
    private Coroutine _holdAnimationCoroutine;
    
    private Vector3 _defaultScale;
    
    private void Start()
    {
        _holdAnimationImage = GetComponent<Image>();
        _holdAnimationMaterial = _holdAnimationImage.material;
        
        if (_actionImage != null)
        {
            _defaultScale = _actionImage.transform.localScale;
        }
    }
    
    public void TuneForAnimation(ActionOnKey actionOnKey, Image actionImage, Vector3 actionImageScale)
    {
        _actionOnKey = actionOnKey;
        _actionImage = actionImage;
        _actionImageScale = actionImageScale;
    }

    public void Animate(Action action)
    {
        if (_holdAnimationCoroutine != null)
        {
            ReturnToDefault();
            StopCoroutine(_holdAnimationCoroutine);
            _holdAnimationCoroutine = null;
        }
        
        // Stored, so that a restart stops this run first.
        _holdAnimationCoroutine = StartCoroutine(HoldAnimationCoroutine(action));
    }

    private IEnumerator HoldAnimationCoroutine(Action action)
    {
        _actionImage.transform.localScale = _actionImageScale;
        float elapsedTime = 0f;

        // Runs until elapsed time exceeds HoldSeconds; Time.deltaTime is scaled, so the fill does
        // not advance while timeScale is zero.
        while (elapsedTime <= _actionOnKey.HoldSeconds)
        {
            if (!_actionOnKey.IsHolding)
            {
                ReturnToDefault();
                _holdAnimationCoroutine = null;
                yield break;
            }

            elapsedTime += Time.deltaTime;
            float fillAmount = Mathf.Clamp01(elapsedTime / _actionOnKey.HoldSeconds);
            _holdAnimationImage.fillAmount = fillAmount;
            // Alpha follows the fill but caps at 0.8: with HoldSeconds 2, one second gives fill
            // and alpha 0.5, and 1.8 seconds gives fill 0.9 and alpha 0.8.
            _holdAnimationMaterial.SetFloat("_Alpha", Mathf.Clamp(fillAmount, 0f, 0.8f));

            yield return null;
        }

        _holdAnimationImage.fillAmount = 1f;
        _holdAnimationMaterial.SetFloat("_Alpha", 0.8f);

        ReturnToDefault();

        action?.Invoke();
    }

    private void ReturnToDefault()
    {
        _holdAnimationImage.fillAmount = 0;
        _actionImage.transform.localScale = _defaultScale;
    }
}
