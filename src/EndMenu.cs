using UnityEngine;

/// <summary>
/// The end-of-order menu: the lose panel unless ChangeToWinMenu was called first.
/// </summary>
public class EndMenu : MonoBehaviour
{
    [SerializeField] private GameObject _winMenu;
    [SerializeField] private GameObject _loseMenu;

    private bool _isWin;

    public bool IsActive { get; private set; }

    public void ChangeToWinMenu()
    {
        _isWin = true;
    }

    public void ActivateEndMenu()
    {
        IsActive = true;
        gameObject.SetActive(true);
        _winMenu.SetActive(_isWin);
        _loseMenu.SetActive(!_isWin);
        // The menu's buttons need the cursor.
        CursorLock.Unlock();
    }
}
