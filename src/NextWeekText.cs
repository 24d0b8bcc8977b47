/*
 * Displays the next week's number, e.g. saved week 2 shows "3".
 */
using TMPro;
using UnityEngine;

public class NextWeekText : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _text;

    void Awake()
    {
        PlayerProgress playerProgress = new PlayerProgress();
        _text.text = (playerProgress.Data.week + 1).ToString();
    }
}
