using System;
using TMPro;
using UnityEngine;

/// <summary>
/// The order's countdown on the map. Starts from the selected order's timeInSeconds; at zero the
/// order is lost and the end menu opens in its lose state.
/// </summary>
public class Timer : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _text;
    [SerializeField] private EndMenu _endMenu;

    /// <summary>
    /// Set when the time runs out; PauseOnEsc then only resumes.
    /// </summary>
    public static bool TimerEnd;

    private float _timeLeft;
    private float _timeSpent;

    private void Start()
    {
        TimerEnd = false;
        // Needs an order selected through OrderDetails.SelectOrder before the map starts.
        _timeLeft = new OrderDetails().SelectedOrder.timeInSeconds;
        ShowTime();
    }

    private void Update()
    {
        // Stops once the order is lost or the end menu is open (e.g. after the last mark).
        if (TimerEnd || _endMenu.IsActive)
        {
            return;
        }

        _timeLeft -= Time.deltaTime;
        _timeSpent += Time.deltaTime;
        if (_timeLeft <= 0f)
        {
            _timeLeft = 0f;
            TimerEnd = true;
            _endMenu.ActivateEndMenu();
        }
        ShowTime();
    }

    public void Damage(float seconds)
    {
        _timeLeft = Math.Max(0f, _timeLeft - seconds);
        ShowTime();
    }

    public void Healing(float seconds)
    {
        _timeLeft += seconds;
        ShowTime();
    }

    /// <summary>
    /// Whole seconds ridden since the timer started.
    /// </summary>
    public int GetTimeSpent()
    {
        return (int)_timeSpent;
    }

    private void ShowTime()
    {
        // Rounded up, so 0 shows only when the time is out.
        _text.text = ((int)Math.Ceiling(_timeLeft)).ToString();
    }
}
