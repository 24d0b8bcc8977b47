/*
 * A map stand the player can use while riding past. Each frame, near the stand and not sprinting,
 * the bike's top speed is scaled down; inside the trigger, a slow enough player pressing
 * interaction opens the map canvas with an X sprite and pauses the game until Exit is pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class StandMap : MonoBehaviour
{
    [SerializeField] private BikeController _bikeController;
    [SerializeField] private GameObject _canvasStandMap;
    [SerializeField] private Sprite _spriteX;
    [SerializeField] private Vector2 _spritePosition;

    private Rigidbody _rb;
    private Sprint _sprint;
    private Coroutine _coroutineLink;

    private GameObject _newImageObject;

    void Start()
    {
        _rb = _bikeController.GetComponent<Rigidbody>();
        _sprint = _bikeController.GetComponent<Sprint>();
    }

    void Update()
    {
        SpeedLimit();
    }

    private void OnTriggerStay(Collider other)
    {
        CheckPlayer(other);
    }

    void SpeedLimit()
    {
        float distance = Vector3.Distance(transform.position, _bikeController.transform.position);
        if (distance <= 10 && _sprint.isSprint == false)
        {
            // The cap rises linearly from 5 at the stand to 15 at 10 units, so at 4 units it is 9;
            // past 10 units or while sprinting this method leaves MaxSpeed as it is.
            _bikeController.MaxSpeed = Mathf.Lerp(5f, 15f, distance / 10f);
        }
    }

    void CheckPlayer(Collider other)
    {
        if (other.tag == "Player" && _bikeController.CurrentSpeed <= 15)
        {
            if(PlayerInput.CheckActivity(PlayerActions.Interaction))
            {
                ShowMap();
            }
        }
    }

    void ShowMap()
    {
        // The coroutine handle doubles as an open flag, so repeated presses add no second X and no
        // second close coroutine.
        if (_coroutineLink == null) 
        {
            OpenMap();
            _coroutineLink = StartCoroutine(WaitInputCloseMap());
        }
    }

    void OpenMap()
    {
        _canvasStandMap.SetActive(true);
        AddSpriteToCanvas();
        // yield return null still steps coroutines each frame at timeScale 0, so WaitInputCloseMap
        // keeps polling input while the game is paused.
        Time.timeScale = 0;
    }

    void AddSpriteToCanvas()
    {
        _newImageObject = new GameObject("X");
        _newImageObject.transform.SetParent(_canvasStandMap.transform);
        Image imageComponent = _newImageObject.AddComponent<Image>();
        imageComponent.sprite = _spriteX;
        RectTransform imageTransform = _newImageObject.GetComponent<RectTransform>();
        imageTransform.localPosition = _spritePosition;
        // The X marker is 100×100 at _spritePosition in the canvas's local space.
        imageTransform.sizeDelta = new Vector2(100, 100);
    }

    System.Collections.IEnumerator WaitInputCloseMap()
    {
        while (PlayerInput.GetValue<float>(PlayerActions.Exit) <= 0)
        {
            yield return null;
        }
        Destroy(_newImageObject);
        _canvasStandMap.SetActive(false);
        _coroutineLink = null;
        Time.timeScale = 1;
    }
}
