using UnityEngine;

public class MapWeekInfo : MonoBehaviour
{
    [SerializeField] private GameObject _standartDays;
    [SerializeField] private GameObject _finalDay;

    void Awake()
    {
        PlayerProgress playerProgress = new PlayerProgress();

        // Days before 7 show the normal layout; day 7 and later show the final day.
        if (playerProgress.Data.day < 7)
        {
            _standartDays.SetActive(true);
            _finalDay.SetActive(false);
        }
        else
        {
            _standartDays.SetActive(false);
            _finalDay.SetActive(true);
        }
    }
}
