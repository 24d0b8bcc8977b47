/*
 * Invokes one of an inspector-assigned array of UnityEvents by index and ignores indices past the
 * end. Clearing sets slots to null, so invoking a cleared slot does nothing.
 */
using UnityEngine.Events;
using UnityEngine;

public class AnimationEvent : MonoBehaviour
{
    [SerializeField]
    private UnityEvent[] _actions;

    public void InvokAction(int i)
    {
        if (i > _actions.Length - 1)
        {
            return;
        }
        _actions[i]?.Invoke();
    }

    public void ClearActions(int i)
    {
        _actions[i] = null;
    }

    public void ClearAllActions()
    {
        for(int i = 0; i < _actions.Length; i++)
        {
            _actions[i] = null;
        }
    }
}
