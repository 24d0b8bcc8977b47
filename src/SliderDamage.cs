/*
 * At Awake, sets this object's slider to saved health divided by 100; for example, health 75 gives
 * 0.75.
 */
using UnityEngine;
using UnityEngine.UI;

public class SliderDamage : MonoBehaviour
{
    private Slider _slider;

    private void Awake()
    {
        _slider = GetComponent<Slider>();

        PlayerProgress playerProgress = new PlayerProgress();
        _slider.value = playerProgress.Data.health / 100f;
    }
}
