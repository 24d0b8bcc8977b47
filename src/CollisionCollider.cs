/*
 * Counts collision enters and exits and tracks whether a contact is staying. Callers consume the
 * counts through the Reduce methods, which never go below zero.
 */
using UnityEngine;


public class CollisionCollider : MonoBehaviour
{
    [HideInInspector]
    public int OnCollisionCount { get; private set; }
    [HideInInspector]
    public int ExitCollisionCount { get; private set; }
    [HideInInspector]
    public bool IsStayCollision { get; private set; }
    private void OnCollisionEnter(Collision collision)
    {
        OnCollisionCount++;
    }
    private void OnCollisionStay(Collision collision)
    {
        IsStayCollision = true;
    }
    private void OnCollisionExit(Collision collision)
    {
        ExitCollisionCount++;
        // Cleared on any exit even if other contacts remain; the next stay callback sets it again.
        IsStayCollision = false;
    }
    public void ReduceOnCollisionCount()
    {
        OnCollisionCount = Mathf.Clamp(OnCollisionCount - 1, 0, int.MaxValue);
    }
    public void ReduceAllOnCollisionCount()
    {
        OnCollisionCount = 0;
    }
    public void ReduceExitCollisionCount()
    {
        ExitCollisionCount = Mathf.Clamp(ExitCollisionCount - 1, 0, int.MaxValue);
    }
}
