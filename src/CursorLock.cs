using UnityEngine;

/// <summary>
/// Hides and locks the system cursor for play, or frees it for menus.
/// </summary>
public static class CursorLock
{
    public static void Lock()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }

    public static void Unlock()
    {
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }
}
