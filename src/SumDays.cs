/*
 * Counts the days already passed from the saved week and day, at seven per week, and shows the
 * number with its matching word form; week 2, day 3 gives 7·1+3-1 = 9, which takes the third form.
 */
using TMPro;
using UnityEngine;

public class SumDays : MonoBehaviour
{
    private TextMeshProUGUI _text;

    private void Awake()
    {
        _text = GetComponent<TextMeshProUGUI>();
        var playerProgress = new PlayerProgress();
        var sumDays = (7 * (playerProgress.Data.week - 1) + playerProgress.Data.day - 1).ToString();
        var numericalDeclension = gameObject.AddComponent<NumericalDeclension>();
        var declension = numericalDeclension.GetDeclension(sumDays, "день", "дня", "дней");
        _text.text = sumDays + " " +declension;
    }
}
