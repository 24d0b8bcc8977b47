using pelviria;
using UnityEngine;

public class TestDialogStarter : MonoBehaviour
{
    [SerializeField] private DialogBehaviour _dialogBehaviour;

    [SerializeField] private DialogNodeGraph _dialogGraph;
    
    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        // Bound before StartDialog, so "Test" is registered when the graph starts running.
        _dialogBehaviour.BindExternalFunction("Test", DebugExternal);
        _dialogBehaviour.StartDialog(_dialogGraph);
    }

    void DebugExternal()
    {
        Debug.Log("External function works!");
    }
}
