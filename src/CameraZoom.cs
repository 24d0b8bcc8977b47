/*
 * Moves the camera toward a target described by a ZoomConfig, and later eases it back. Zoom stops
 * any running SwitchPoint and turns off the rig's own following, so this component alone moves the
 * transform. ReturnToDefault eases toward the rig's live target pose and then gives control back
 * to the rig. Both coroutines are kept in fields, so each call cancels whichever one is running.
 */
using UnityEngine;
using System.Collections;


public class CameraZoom : MonoBehaviour
{
    [SerializeField]
    private CafeCameraRig _cafeCameraRig;

    private Transform _targetObject;
    private float _distanceToTargetObject;
    private LayerMask _layerMask;
    private float _zoomSpeed;

    private Coroutine _zoomCoroutine;
    private Coroutine _returnCoroutine;

    private Vector3 _defaultPosition;

    private void Start()
    {
        // Zoom and ReturnToDefault both overwrite this with the config's InitialTransform
        // position.
        _defaultPosition = transform.position; 
    }

    public void Zoom(ZoomConfig zoomConfig)
    {
        // Останавливаем переход камеры
        SwitchPoint switchPoint = SwitchPoint.GetCurrentSwitchPoint();
        if (switchPoint != null)
        {
            switchPoint.StopSwitch();
        }

        _cafeCameraRig.StopTransition();
        _cafeCameraRig.StopRotation();
        // The zoom path is measured from the config's base position, not from where the camera is
        // right now.
        _defaultPosition = _cafeCameraRig.CameraConfig.InitialTransform.position;

        _targetObject = zoomConfig.TargetObject;
        _distanceToTargetObject = zoomConfig.DistanceToTargetObject;
        _layerMask = zoomConfig.LayerMask;
        _zoomSpeed = zoomConfig.ZoomSpeed;

        StopCoroutineLogic(ref _zoomCoroutine);
        StopCoroutineLogic(ref _returnCoroutine);
        _zoomCoroutine = StartCoroutine(ZoomToPlayer());
    }

    public void ReturnToDefault()
    {
        _defaultPosition = _cafeCameraRig.CameraConfig.InitialTransform.position;

        StopCoroutineLogic(ref _zoomCoroutine);
        StopCoroutineLogic(ref _returnCoroutine);
        _returnCoroutine = StartCoroutine(ReturnZoom());
    }

    private IEnumerator ZoomToPlayer()
    {
        StopCoroutineLogic(ref _returnCoroutine);

        // Aims at a point 1.5 units above the target's origin.
        Vector3 dir = _targetObject.position + Vector3.up * 1.5f - _defaultPosition;
        // If the ray hits nothing, the aim point's own distance stands in for the hit.
        float hitDistance = Physics.Raycast(_defaultPosition, dir, out RaycastHit hit, 1000f, _layerMask) ? hit.distance : dir.magnitude;
        // Example: the ray hits at 10 units and DistanceToTargetObject is 3, so the camera stops 7
        // units along the ray. If the hit is nearer than the set distance, moveDistance is
        // negative and the point lies behind the base position.
        float moveDistance = hitDistance - _distanceToTargetObject;

        Vector3 targetPosition = _defaultPosition + dir.normalized * moveDistance;
        // The lerp by ZoomSpeed * deltaTime only approaches the target, so the loop ends once the
        // camera is within 0.1 units rather than exactly there.
        while (Vector3.Distance(this.transform.position, targetPosition) > 0.1f)
        {
            this.transform.position = Vector3.Lerp(this.transform.position, targetPosition, _zoomSpeed * Time.deltaTime);
            yield return null;
        }
    }

    private IEnumerator ReturnZoom()
    {
        while (true)
        {
            // Both targets are recomputed every frame because the player keeps moving.
            Quaternion targetRotation = _cafeCameraRig.CalculateTargetRotation();
            Vector3 targetPosition = _cafeCameraRig.CalculateTargetPosition();
            // Only the position decides when the loop ends, so the rotation may not have fully
            // settled when the rig takes over.
            if (Vector3.Distance(this.transform.position, targetPosition) <= 0.1f)
            {
                break;
            }

            this.transform.rotation = Quaternion.Slerp(this.transform.rotation, targetRotation, _zoomSpeed * Time.deltaTime);
            this.transform.position = Vector3.Lerp(this.transform.position, targetPosition, _zoomSpeed * Time.deltaTime);
            yield return null;
        }

        // The rig stays stopped after a zoom and only resumes here, once the return has finished.
        _cafeCameraRig.StartRotation();
        _cafeCameraRig.StartTransition();
    }

    /// <summary>
    /// Sets the field to null so later null checks show that nothing is running.
    /// </summary>
    private void StopCoroutineLogic(ref Coroutine coroutine)
    {
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }
    }
}
