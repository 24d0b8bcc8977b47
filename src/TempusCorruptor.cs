/*
 * Freezes or restores game time by setting Time.timeScale to 0 or 1.
 */
using UnityEngine;

public class TempusCorruptor : MonoBehaviour
{
    public void Stop()
    {
        Time.timeScale = 0;
    }

    public void Continue()
    {
        Time.timeScale = 1;
    }
}
