/*
 * Shows saved patience against the week's PatienceForContinue as "current / required", for example
 * "3 / 10", set once at Awake.
 */
using TMPro;
using UnityEngine;

public class StarCounterText : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _starCounterText;

    private void Awake()
    {
        var playerProgress = new PlayerProgress();
        var patience = playerProgress.Data.patience;
        var weekSettings = new WeekSettings();
        var patienceForContinue = weekSettings.Data.PatienceForContinue;
        _starCounterText.text = $"{patience} / {patienceForContinue}";
    }
}
