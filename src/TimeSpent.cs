/*
 * Sets this object's text once at Start to the value returned by the referenced Timer's
 * GetTimeSpent.
 */
using TMPro;
using UnityEngine;

public class TimeSpent : MonoBehaviour
{
    [SerializeField] private Timer _timer;
    private TextMeshProUGUI _text;

    private void Start()
    {
        _text = GetComponent<TextMeshProUGUI>();
        _text.text = _timer.GetTimeSpent().ToString();
    }
}
