/*
 * Change writes the Inspector values for week, day, wins, losses and patience into a
 * PlayerProgress, marks a new game as started, and sets DaySettings to the same day and interval.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeProgress : MonoBehaviour
{
    [SerializeField] private int _week;
    [SerializeField] private int _day;
    [SerializeField] private float _patience;
    [SerializeField] private int _winCount;
    [SerializeField] private int _loseCount;
    [SerializeField] private DayInterval _dayInterval;

    public void Change()
    {
        PlayerProgress playerProgress = new();
        DaySettings daySettings = new();
        playerProgress.SetWeek(_week);
        playerProgress.SetDay(_day);
        playerProgress.SetWin(_winCount);
        playerProgress.SetLoss(_loseCount);
        playerProgress.SetPatience(_patience);
        playerProgress.SetNewGameIsWas(true);
        daySettings.SetDay(_day);
        daySettings.SetDayInterval(_dayInterval);
    }
}
