/*
 * Fires its events once when the watched graph becomes the active dialog. It re-arms only when
 * that same graph is current but inactive.
 */
using pelviria;
using UnityEngine;
using UnityEngine.Events;

public class OnStartDialog : MonoBehaviour
{
    [SerializeField]
    private DialogLogic _dialogLogic;
    [SerializeField]
    private DialogNodeGraph _usedDialogNodeGraph;
    [SerializeField]
    private UnityEvent _events;
    
    bool _isStarted;

    void Update()
    {
        if (_isStarted == false && _dialogLogic.CurrentDialogNodeGraph == _usedDialogNodeGraph && _dialogLogic.DialogIsActive)
        {
            _isStarted = true;
            _events?.Invoke();
        }
        else if (_isStarted && _dialogLogic.CurrentDialogNodeGraph == _usedDialogNodeGraph && _dialogLogic.DialogIsActive == false)
        {
            _isStarted = false;
        }
    }
}
