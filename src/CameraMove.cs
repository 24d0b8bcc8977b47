/*
 * Eases the camera from a stored start pose to a target transform over moveTime seconds, shaped by
 * movementCurve. SetTarget records the current pose as the new start and restarts the timer.
 */
using UnityEngine;

public class CameraMove : MonoBehaviour
{
    [SerializeField] private float moveTime = 0.5f;
    [SerializeField] private Transform target;
    [SerializeField] private Vector3 fromVec3;
    [SerializeField] private Quaternion fromQuat;
    [SerializeField] private AnimationCurve movementCurve;
    [SerializeField] private float timer = 0;

    private void Start()
    {
        fromVec3 = transform.position;
        fromQuat = transform.rotation;
    }

    void Update()
    {
        if(timer <= moveTime)
        {
            timer += Time.deltaTime;
        }
        // Unclamped lerps let curve values outside 0 to 1 overshoot; the timer stops growing once
        // past moveTime, so the pose settles near the curve's value at 1.
        transform.position = Vector3.LerpUnclamped(fromVec3, target.position, movementCurve.Evaluate(timer * 1/moveTime));
        transform.rotation = Quaternion.LerpUnclamped(fromQuat, target.rotation, movementCurve.Evaluate(timer * 1/moveTime));
    }

    public void SetTarget(Transform newTarget)
    {
        fromVec3 = transform.position;
        fromQuat = transform.rotation;
        target = newTarget;
        timer = 0.001f;
	}
}
