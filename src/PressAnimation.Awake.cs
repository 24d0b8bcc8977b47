/*
 * Records the action image's local scale as _defaultScale at Awake, skipping this when no image is
 * assigned.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public partial class PressAnimation : MonoBehaviour, IActionOnKeyAnimation
{
    void Awake()
    {
        if (_actionImage != null)
        {
            _defaultScale = _actionImage.transform.localScale;
        }
    }
}
