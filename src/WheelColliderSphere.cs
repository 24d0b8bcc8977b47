/*
 * Holds a wheel collider transform, a link to another sphere, and two public touch flags hidden
 * from the Inspector.
 */
using UnityEngine;

public class WheelColliderSphere : MonoBehaviour
{
    [SerializeField] private Transform _wheelCollider;
    [SerializeField] private WheelColliderSphere _nextWheelColliderSphere;
    [HideInInspector] public bool IsTouch;
    [HideInInspector] public bool NextIsTuch;
}
