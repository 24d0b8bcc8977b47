using UnityEngine;

public class MakeThisNice : MonoBehaviour
{
    [SerializeField] RectTransform myRect;
    [SerializeField] RectTransform clippyRect;
    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        // Random tilt of up to 3 degrees either way and horizontal offset of up to 10 units.
        myRect.rotation = Quaternion.Euler(0, 0, Random.Range(-3f, 3f));
        clippyRect.anchoredPosition = new Vector2(Random.Range(-10f, 10f), -8.3f);
    }
}
