/*
 * Counts Player and CafeArrow colliders inside this trigger. The door is freed while at least one
 * is inside and made kinematic again when the last one leaves.
 */
using UnityEngine;

public class DoorKinematicsLlever : MonoBehaviour
{
    [SerializeField]
    private Door _door;

    private int _inside;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player") || other.CompareTag("CafeArrow"))
        {
            _inside++;
            _door.SetKinematic(false);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        // The count drops only for matching tags, so an entry and exit of the same tagged collider
        // always cancel out.
        if ((other.CompareTag("Player") || other.CompareTag("CafeArrow")) && --_inside == 0)
        {
            _door.SetKinematic(true);
        }
    }
}
