using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Actions that DarkScreen runs once it is fully shown.
/// </summary>
public class DarkScreenActions : MonoBehaviour
{
    [SerializeField] private UnityEvent _actions = new UnityEvent();

    public void Run()
    {
        _actions.Invoke();
    }
}
