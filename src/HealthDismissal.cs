/*
 * Branches on the player's saved health: exactly zero fades in the dark screen and hands it the
 * follow-up actions, while any other value, negative included, reopens the week-day selection and
 * hides the end actions.
 */
using UnityEngine;

public class HealthDismissal : MonoBehaviour
{
    [SerializeField] private GameObject _UIWeekDaySelect;
    [SerializeField] private GameObject _endActions;

    [SerializeField] private DarkScreen _darkScreen;
    [SerializeField] private DarkScreenActions _darkScreenActions;

    public void CheckHealth()
    {
        PlayerProgress playerProgress = new PlayerProgress();

        if (playerProgress.Data.health == 0)
        {
            _darkScreen.ShowDarkScreen(1);
            _darkScreen.DoWhenShow(_darkScreenActions);
        }
        else
        {
            _UIWeekDaySelect.gameObject.SetActive(true);
            _endActions.gameObject.SetActive(false);
        }
    }
    
}
