using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An animation on a prompt's sprite that ActionOnKey plays before running the prompt's actions.
/// </summary>
public interface IActionOnKeyAnimation
{
    void TuneForAnimation(ActionOnKey actionOnKey, Image actionImage, Vector3 actionImageScale);

    /// <summary>
    /// Plays the animation and runs action when it completes.
    /// </summary>
    void Animate(Action action);
}
