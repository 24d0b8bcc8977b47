/*
 * Fires its events once when the dialog stops while the current graph is one of the listed graphs.
 * It re-arms when one of those graphs is active again. StopDialog clears the current graph, so
 * only an end through EndDialog matches.
 */
using System.Collections.Generic;
using pelviria;
using UnityEngine;
using UnityEngine.Events;

public class OnEndDialog : MonoBehaviour
{
    [SerializeField]
    private DialogLogic _dialogLogic;
    [SerializeField]
    private List<DialogNodeGraph> _usedDialogNodeGraphs;
    [SerializeField]
    private UnityEvent _events;

    bool _isEnded;

    void Update()
    {
        if (!_isEnded && CheckUsedDialogNodeGraphs() && _dialogLogic.DialogIsActive == false)
        {
            _isEnded = true;
            _events?.Invoke();
        }
        else if (_isEnded && CheckUsedDialogNodeGraphs() && _dialogLogic.DialogIsActive)
        {
            _isEnded = false;
        }
    }
    bool CheckUsedDialogNodeGraphs()
    {
        foreach (DialogNodeGraph item in _usedDialogNodeGraphs)
        {
            if (_dialogLogic.CurrentDialogNodeGraph == item)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Lets code configure the watcher at runtime instead of through the inspector.
    /// </summary>
    public void SetSettingsOnEndDialog(DialogLogic dialogLogic, List<DialogNodeGraph> usedDialogNodeGraphs, UnityEvent unityEvent)
    {
        _dialogLogic = dialogLogic;
        _usedDialogNodeGraphs = usedDialogNodeGraphs;
        _events = unityEvent;
    }
}
