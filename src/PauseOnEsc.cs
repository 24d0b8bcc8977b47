/*
 * Toggles a pause menu from the OpenMenu input action. Pausing pauses sounds, unlocks the cursor,
 * shows the menu and sets the time scale to zero through TempusCorruptor; resuming undoes each
 * step.
 */
using UnityEngine;

public class PauseOnEsc : MonoBehaviour
{
    [SerializeField] private GameObject pauseMenu;
    [SerializeField] private TempusCorruptor corruptor;
    [SerializeField] private Countdown _countdown;

    private bool paused;

    private void Start()
    {
        PlayerInput.GetValue<UnityEngine.InputSystem.InputAction>(PlayerActions.OpenMenu).performed +=
            ctx => Logic();
    }

    private void Logic()
    {
        // Once the timer has ended, the menu key can only resume and never pauses.
        if (!paused && !Timer.TimerEnd)
        {
            Pause();
        }
        else
        {
            Resume();
        }
    }

    public void Pause()
    {
        SceneController.PauseAllSounds(true);
        CursorLock.Unlock();
        pauseMenu.SetActive(true);
        corruptor.Stop();
        paused = true;
    }

    public void Resume()
    {
        SceneController.PauseAllSounds(false);
        CursorLock.Lock();
        pauseMenu.SetActive(false);
        corruptor.Continue();
        paused = false;
    }
}
