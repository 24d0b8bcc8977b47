/*
 * Holds the yaw limits, sideways shift range, easing speed and base transform that CafeCameraRig
 * reads, and checks whether two configs hold equal values.
 */
using UnityEngine;


public class CameraConfig : MonoBehaviour
{
    public Transform InitialTransform; 

    public float MaxAngle;
    public float MinAngle;

    public float ShiftRight;
    public float ShiftLeft;

    public float CameraSpeed;

    public bool ComparisonConfigs(CameraConfig cameraConfig)
    {
        // The Transform is compared by reference and the floats are compared exactly, with no
        // tolerance.
        if (InitialTransform != cameraConfig.InitialTransform) { return false; }

        if (MaxAngle != cameraConfig.MaxAngle || MinAngle != cameraConfig.MinAngle) { return false; }

        if (ShiftRight != cameraConfig.ShiftRight || ShiftLeft != cameraConfig.ShiftLeft) { return false; }

        if (CameraSpeed != cameraConfig.CameraSpeed) { return false; }

        return true; 
    }
}
