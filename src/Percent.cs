/*
 * Shows the larger of the two slider values each frame as a percentage with one decimal place; for
 * example, 0.4567 becomes 45.7%.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Percent : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _percentText;
    [SerializeField] private Slider _slider;
    [SerializeField] private Slider _healingSlider;

    private void Update()
    {
        if(_healingSlider.value > _slider.value)
        {
            _percentText.text = (_healingSlider.value * 100).ToString("F1") + "%";
        }
        else
        {
            _percentText.text = (_slider.value * 100).ToString("F1") + "%";
        }
    }
}
