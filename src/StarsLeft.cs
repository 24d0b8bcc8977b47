/*
 * Shows how much patience is still missing for the week's threshold, set once at Start; 4 of 10
 * shows 6, and reaching or passing the threshold shows 0 rather than a negative number.
 */
using TMPro;
using UnityEngine;

public class StarsLeft : MonoBehaviour
{
    private TextMeshProUGUI _text;

    private void Start()
    {
        _text = GetComponent<TextMeshProUGUI>();
        var playerProgress = new PlayerProgress();
        var weekSettings = new WeekSettings();
        if (playerProgress.Data.patience >= weekSettings.Data.PatienceForContinue)
        {
            _text.text = "0";
        }
        else
        {
            _text.text = (weekSettings.Data.PatienceForContinue - playerProgress.Data.patience).ToString();
        }
    }
}
