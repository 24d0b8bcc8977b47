using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Walks a list of UI buttons with the cursor actions, shows the pointed entry's cursor image and clicks the
/// pointed button on Continue.
/// </summary>
public class UICursor : MonoBehaviour
{
    public UINavigationObject[] UINavigationObjects = new UINavigationObject[0];

    private static bool _blocked;

    private Button _currentPointedButton;

    public Button CurrentPointedButton
    {
        get => _currentPointedButton;
        set
        {
            _currentPointedButton = value;
            ShowCursor();
        }
    }

    /// <summary>
    /// Stops every cursor until called with false.
    /// </summary>
    public static void BlockInput(bool blocked)
    {
        _blocked = blocked;
    }

    private void Start()
    {
        ShowCursor();
    }

    private void Update()
    {
        if (_blocked || PlayerInput.BikeInput == null)
        {
            return;
        }

        BikeInput.MainActions actions = PlayerInput.BikeInput.Main;
        // Up and left go to the previous entry, down and right to the next one.
        if (actions.CursorUp.WasPressedThisFrame() || actions.CursorLeft.WasPressedThisFrame())
        {
            Move(-1);
        }
        else if (actions.CursorDown.WasPressedThisFrame() || actions.CursorRight.WasPressedThisFrame())
        {
            Move(1);
        }

        if (actions.Continue.WasPressedThisFrame() && _currentPointedButton != null)
        {
            _currentPointedButton.onClick.Invoke();
        }
    }

    /// <summary>
    /// Steps from the pointed entry, wrapping around and skipping mouse-only entries. With nothing pointed, the
    /// first step goes to the first entry (or the last one going back).
    /// </summary>
    private void Move(int step)
    {
        int count = UINavigationObjects.Length;
        int index = _currentPointedButton == null
            ? -1
            : Array.FindIndex(UINavigationObjects, entry => entry.button == _currentPointedButton);
        if (index < 0)
        {
            index = step > 0 ? -1 : count;
        }

        for (int i = 1; i <= count; i++)
        {
            UINavigationObject entry = UINavigationObjects[((index + step * i) % count + count) % count];
            if (!entry.onlyMouse && entry.button != null)
            {
                CurrentPointedButton = entry.button;
                return;
            }
        }
    }

    private void ShowCursor()
    {
        foreach (UINavigationObject entry in UINavigationObjects)
        {
            if (entry.cursor != null)
            {
                entry.cursor.enabled = _currentPointedButton != null && entry.button == _currentPointedButton;
            }
        }
    }
}
