/*
 * Holds a UnityEvent in a component so it can be kept in DialogLogic.DialogEventsList; invoking
 * does nothing when no event is set.
 */
using UnityEngine;
using UnityEngine.Events;

public class DialogEvents : MonoBehaviour
{
    public UnityEvent _events;

    public void InvokeEvents()
    {
        _events?.Invoke();
    }
}
