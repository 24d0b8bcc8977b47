/*
 * When the saved newGameIsWas flag is false, Awake hides both _node and this object.
 */
using UnityEngine;

public class PlayNode : MonoBehaviour
{
    [SerializeField] private GameObject _node;
    void Awake()
    {
        var playerProgress = new PlayerProgress();
        if (!playerProgress.Data.newGameIsWas)
        {
            _node.SetActive(false);
            gameObject.SetActive(false);
        }
    }
}
