/*
 * Pressing R reloads the active scene by its build index, polled through the legacy Input manager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class Restart : MonoBehaviour
{
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.R))
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }
    }
}
