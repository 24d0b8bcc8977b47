using TMPro;
using UnityEngine;

/// <summary>
/// Picks one of three word forms for a number from its last digit: 1, 21 or 31 take the first form,
/// 2 to 4 the second, anything else the third, as do 11 to 19 (any number whose tens digit is 1).
/// </summary>
public class NumericalDeclension : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _number;
    [SerializeField] private TextMeshProUGUI _text;
    [SerializeField] private string _declension1;
    [SerializeField] private string _declension24;
    [SerializeField] private string _declension0_59;
    [SerializeField] private bool _isUpdate;

    private void Update()
    {
        if (!_isUpdate)
            return;

        // Throws if the number field holds anything int.Parse rejects, including empty text.
        var lastDigit = int.Parse(_number.text) % 10;
        if (int.Parse(_number.text) % 100 / 10 == 1) lastDigit = 0;
        if (lastDigit == 1)
        {
            _text.text = _declension1;
        }
        else if (lastDigit >= 2 && lastDigit <= 4)
        {
            _text.text = _declension24;
        }
        else
        {
            _text.text = _declension0_59;
        }
    }

    public string GetDeclension(string number, string declension1, string declension24, string declension0_59)
    {
        // Example: "23" gives 3, so declension24; "11" ends in the teens, so declension0_59.
        int lastDigit = int.Parse(number) % 10;
        if (int.Parse(number) % 100 / 10 == 1) lastDigit = 0;
        if (lastDigit == 1)
        {
            return declension1;
        }
        else if (lastDigit >= 2 && lastDigit <= 4)
        {
            return declension24;
        }
        else
        {
            return declension0_59;
        }
    }
}
