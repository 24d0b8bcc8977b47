/*
 * Fades in the dark screen and chooses what runs once it shows: on day 7 with saved patience below
 * the week's PatienceForContinue it queues _darkScreenActions, and otherwise
 * _darkScreenActionsNewDay.
 */
using UnityEngine;

public class PatienceDismissal : MonoBehaviour
{
    [SerializeField] DaySelect _daySelect;
    [SerializeField] DarkScreen _darkScreen;
    [SerializeField] DarkScreenActions _darkScreenActions;
    [SerializeField] DarkScreenActions _darkScreenActionsNewDay;

    public void CheckPatience()
    {
        var playerProgress = new PlayerProgress();
        var weekSettings = new WeekSettings();
        _darkScreen.ShowDarkScreen(1);
        if (playerProgress.Data.day == 7 && playerProgress.Data.patience < weekSettings.Data.PatienceForContinue)
        {
            _darkScreen.DoWhenShow(_darkScreenActions);
        }
        else
        {
            _darkScreen.DoWhenShow(_darkScreenActionsNewDay);
        }
    }
}
