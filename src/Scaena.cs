/*
 * Reloads the active scene by name, or loads the scene at build index 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Scaena : MonoBehaviour
{
    public void RestartLevel()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void LoadMainMenu()
    {
        SceneManager.LoadScene(0);
    }
}
