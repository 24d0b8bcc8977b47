/*
 * Awake invokes the serialized event only if the static OpenUI1 flag, which SetOpenUI1 sets, is
 * true at that moment.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UI1Logic : MonoBehaviour
{
    [SerializeField] private UnityEvent _actionUI1;
    public static bool OpenUI1;

    private void Awake()
    {
        if (OpenUI1)
        {
            _actionUI1?.Invoke();
        }
    }
    public static void SetOpenUI1(bool value) => OpenUI1 = value;
}
