/*
 * Invokes the inspector-configured events once, in Start.
 */
using UnityEngine;
using UnityEngine.Events;

public class StartUI : MonoBehaviour
{
    [SerializeField] private UnityEvent _startActions;

    private void Start()
    {
        _startActions?.Invoke();
    }
}
