/*
 * Displays the days left before day 7, e.g. saved day 3 shows "4".
 */
using TMPro;
using UnityEngine;

public class IntervalDaysText : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _text;

    void Awake()
    {
        PlayerProgress playerProgress = new PlayerProgress();
        _text.text = (7 - playerProgress.Data.day).ToString();
    }
}
