/*
 * Loads the MainMap scene by name, replacing the current scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelSelectScript : MonoBehaviour
{
    public void LevelSelect()
    {
        SceneManager.LoadScene("MainMap");
        
    }
}
