/*
 * Holds the zoom settings that CameraZoom reads; ApplyTo copies all four fields onto another
 * ZoomConfig, which then shares the same target Transform.
 */
using UnityEngine;


public class ZoomConfig : MonoBehaviour
{
    public Transform TargetObject;
    public float DistanceToTargetObject;
    public LayerMask LayerMask;
    public float ZoomSpeed;

    public void ApplyTo(ZoomConfig zoomConfig)
    {
        zoomConfig.TargetObject = TargetObject;
        zoomConfig.DistanceToTargetObject = DistanceToTargetObject;
        zoomConfig.LayerMask = LayerMask;
        zoomConfig.ZoomSpeed = ZoomSpeed;
    }
}
