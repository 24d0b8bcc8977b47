/*
 * Reads the patience and medication amounts from their labels as floats, parsed with the invariant
 * culture so a dot is always the decimal separator.
 */
using System.Globalization;
using UnityEngine;
using TMPro;

public class TamagotchiAction : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _patience;
    [SerializeField] private TextMeshProUGUI _medication;

    public float GetAddPatience()
    {
        return float.Parse(_patience.text, CultureInfo.InvariantCulture);
    }

    public float GetAddHealth()
    {
        return float.Parse(_medication.text, CultureInfo.InvariantCulture);
    }
}
