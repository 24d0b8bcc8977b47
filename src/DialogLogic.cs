/*
 * Wraps DialogBehaviour and records whether a dialog is running and which graph it is.
 * OnStartDialog and OnEndDialog poll these two fields.
 */
using System.Collections.Generic;
using pelviria;
using UnityEngine;

public class DialogLogic : MonoBehaviour
{
    public DialogBehaviour _dialogBehaviour;

    public AnswerPanel AnswerPanel;

    public List<DialogEvents> DialogEventsList;

    [HideInInspector]
    public bool DialogIsActive;
    [HideInInspector]
    public DialogNodeGraph CurrentDialogNodeGraph;

    void Start()
    {
        // Graphs end through this external function. EndDialog clears only the active flag and
        // keeps the graph, so end watchers can still match it.
        _dialogBehaviour.BindExternalFunction("End dialog", EndDialog);
    }
    public void StopDialog()
    {
        DialogIsActive = false;
        CurrentDialogNodeGraph = null;
        _dialogBehaviour.StopDialog();
    }
    public void StartDialog(DialogNodeGraph dialogGraph)
    {
        DialogIsActive = true;
        CurrentDialogNodeGraph = dialogGraph;
        // Any running dialog is stopped before the new graph starts.
        _dialogBehaviour.StopDialog();
        _dialogBehaviour.StartDialog(dialogGraph);
    }
    public void EndDialog()
    {
        DialogIsActive = false;
    }
}
