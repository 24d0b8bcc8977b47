/*
 * Serializable entry that pairs a navigable button with a cursor image, which may be null, and a
 * mouse-only flag.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class UINavigationObject
{
    public Button button;
    public Image cursor;
    public bool onlyMouse;
}
