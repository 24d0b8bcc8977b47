/*
 * Moves the CafeCameraRig to a new CameraConfig over time, following an animation curve. Switch
 * stores this instance as the static current switch point, which CameraZoom reads, then restarts
 * its coroutine. The coroutine turns off the rig's position following, swaps in the new config and
 * each frame lerps from the starting position toward the live target. At the end it hands position
 * control back to the rig.
 */
using UnityEngine;
using System.Collections;


public class SwitchPoint : MonoBehaviour
{
    [SerializeField]
    private CafeCameraRig _cafeCameraRig;

    [SerializeField]
    private CameraConfig _start;

    [SerializeField]
    private AnimationCurve _movementCurve;

    [SerializeField]
    private float _moveTime;

    private static SwitchPoint _currentSwitchPoint;

    public void Switch(CameraConfig cameraConfig)
    {
        _currentSwitchPoint = this;
        StopAllCoroutines();
        StartCoroutine(SwitchCoroutine(cameraConfig));
    }

    private IEnumerator SwitchCoroutine(CameraConfig cameraConfig)
    {
        _cafeCameraRig.StopTransition();

        _cafeCameraRig.CameraConfig = cameraConfig;

        float time = 0f;

        // The duration is cut by how far the camera already is from _start's base position toward
        // the new target. Example: a move time of 2 with the camera 25% of the way gives 1.5 s. A
        // ratio of 1 or more leaves no time, so the loop is skipped.
        float duration = _moveTime - _moveTime * InverseLerpPosition(_start.InitialTransform.position, _cafeCameraRig.CalculateTargetPosition(), _cafeCameraRig.transform.position);

        Vector3 startPos = _cafeCameraRig.transform.position;
        while (time < duration)
        {
            time += Time.deltaTime;

            float t = time / duration;
            float curveValue = _movementCurve.Evaluate(t);

            // The target is recomputed each frame because the rig's rotation still tracks the
            // player.
            Vector3 currTargetPos = _cafeCameraRig.CalculateTargetPosition();

            // LerpUnclamped lets curve values outside 0..1 overshoot past the start or target.
            _cafeCameraRig.transform.position = Vector3.LerpUnclamped(startPos, currTargetPos, curveValue);

            yield return null;
        }

        _cafeCameraRig.StartTransition();
    }

    private float InverseLerpPosition(Vector3 start, Vector3 end, Vector3 value)
    {
        float range = Vector3.Distance(start, end);
        return Vector3.Distance(start, value) / range;
    }

    public static SwitchPoint GetCurrentSwitchPoint() { return _currentSwitchPoint; }
    public void StopSwitch()
    {
        StopAllCoroutines();
    }
}
