using TMPro;
using UnityEngine;

public class StarCounterText : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _starCounterText;

    private void Awake()
    {
        var playerProgress = new PlayerProgress();
        var dayCount = playerProgress.Data.patience;
        var weekSettings = new WeekSettings();
        var dayCount2 = weekSettings.Data.PatienceForContinue;
        // Patience gathered against the amount needed to continue.
        _starCounterText.text = $"{dayCount} / {dayCount2}";
    }
}
