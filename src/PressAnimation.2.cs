using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PressAnimation : MonoBehaviour, IActionOnKeyAnimation
{
    [SerializeField] private Image _actionImage;
    [SerializeField] private Vector3 _actionImageScale = new(0.8f, 0.8f, 0.8f);
    private Vector3 _defaultScale;

    void Awake()
    {
        if (_actionImage != null)
        {
            _defaultScale = _actionImage.transform.localScale;
        }
    }

    #region for interfaceimplementation
    public void TuneForAnimation(ActionOnKey actionOnKey, Image actionImage, Vector3 actionImageScale)
    {
        _actionImage = actionImage;
        _actionImageScale = actionImageScale;
    }

    /// <summary>
    /// Restarting cancels a running press, so its action never runs.
    /// </summary>
    public void Animate(Action action)
    {
        StopAllCoroutines();
        StartCoroutine(Press(action));
    }
    #endregion

    IEnumerator Press(Action action)
    {
        _actionImage.transform.localScale = _actionImageScale;
        // Realtime wait keeps the press working while timeScale is zero.
        yield return new WaitForSecondsRealtime(0.05f);
        _actionImage.transform.localScale = _defaultScale;
        action?.Invoke();
    }
}
