/*
 * Static helpers to quit, load scenes asynchronously, stop and start game time, and pause all FMOD
 * events; the component itself only fires its configured UnityEvent in Awake.
 */
using FMODUnity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;


public class SceneController : MonoBehaviour
{
    [SerializeField]
    private UnityEvent _startSceneAction;

    private void Awake()
    {
        _startSceneAction?.Invoke();
    }

    public static void ExitGame()
    {
        Application.Quit();
    }
    
    public static void LoadScene(string sceneName)
    {
        SceneManager.LoadSceneAsync(sceneName);
    }
    public static void LoadScene(int sceneIndex)
    {
        SceneManager.LoadSceneAsync(sceneIndex);
    }

    public static void StopTime()
    {
        // Code driven by deltaTime, such as the camera easing and the rumble countdown, freezes
        // while this is 0.
        Time.timeScale = 0f;
    }
    public static void StartTime()
    {
        Time.timeScale = 1f;
    }

    public static void PauseAllSounds(bool value)
    {
        RuntimeManager.PauseAllEvents(value);
    }
}
