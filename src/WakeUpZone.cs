/*
 * Counts Player-tagged colliders inside this trigger; Update sets InZone whenever the count is
 * nonzero, so the flag can trail trigger events by a frame.
 */
using UnityEngine;

public class WakeUpZone : MonoBehaviour
{
    [HideInInspector] public bool InZone;

    private int countObjInZone = 0;

    private void Update()
    {
        InZone = countObjInZone == 0 ? false : true;
    }

    private void OnTriggerEnter(Collider collider)
    {
        if (collider.CompareTag("Player"))
        {
            countObjInZone++;
        }
    }

    private void OnTriggerExit(Collider collider)
    {
        if (collider.CompareTag("Player"))
        {
            countObjInZone--;
        }
    }
}
