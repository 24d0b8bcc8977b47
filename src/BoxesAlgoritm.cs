/*
 * Declares serializable groups of inspector references: text fields for three box sizes, outline
 * animations for three boxes, and a binding that links a box to input path strings, with a
 * runtime-only list of input actions and an active flag that starts true.
 */
using System.Collections.Generic;
using FMODUnity;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using static UnityEngine.InputSystem.InputAction;

[System.Serializable]
public class BoxesCountText
{
    public TextMeshProUGUI _miniBox;
    public TextMeshProUGUI _middleBox;
    public TextMeshProUGUI _bigBox;
}

[System.Serializable]
public class BoxInputButton
{
    public BoxParameters box;
    public string[] _buttonPaths;

    [HideInInspector] public List<InputAction> inputActions = new List<InputAction>();
    [HideInInspector] public bool isActive = true;
}

[System.Serializable]
public class InteractiveBoxes
{
    public OutlineAnimation miniBoxOutlineAnimation;
    public OutlineAnimation middleBoxOutlineAnimation;
    public OutlineAnimation bigBoxOutlineAnimation;
}

