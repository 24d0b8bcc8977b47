/*
 * Fires _firstNewGame the first time NewGame runs, setting the saved flag, and _defaultNewGame on
 * later runs; SetNewGameIsWas sets the flag without firing either event.
 */
using UnityEngine;
using UnityEngine.Events;

public class NewGameNode : MonoBehaviour
{
    [SerializeField] private UnityEvent _firstNewGame;
    [SerializeField] private UnityEvent _defaultNewGame;

    public void NewGame()
    {
        PlayerProgress playerProgress = new PlayerProgress();

        if (playerProgress.Data.newGameIsWas == true)
        {
            _defaultNewGame?.Invoke();
        }
        else
        {
            playerProgress.SetNewGameIsWas(true);
            _firstNewGame?.Invoke();
        }
    }

    public void SetNewGameIsWas()
    {
        PlayerProgress playerProgress = new PlayerProgress();
        playerProgress.SetNewGameIsWas(true);
    }
}
