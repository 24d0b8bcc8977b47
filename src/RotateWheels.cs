/*
 * Spins the visible wheel meshes about their local x axis each frame by the angle their
 * WheelColliders turned, using the reported rpm. The collider transforms are cached at Start.
 */
using UnityEngine;

public class RotateWheels : MonoBehaviour
{
    [SerializeField] private Transform _frontWheel;
    [SerializeField] private WheelCollider _frontWheelCollider;
    [SerializeField] private Transform _backWheel;
    [SerializeField] private WheelCollider _backWheelCollider;

    private Transform _frontWheelColliderTransform;
    private Transform _backWheelColliderTransform;
    void Start()
    {
        _frontWheelColliderTransform = _frontWheelCollider.GetComponent<Transform>();
        _backWheelColliderTransform = _backWheelCollider.GetComponent<Transform>();
    }

    void Update()
    {
        RotateX();
    }

    private void RotateX()
    {
        float frontRotation = GetRotation(_frontWheelCollider);
        float backRotation = GetRotation(_backWheelCollider);
        _frontWheel.Rotate(frontRotation, 0, 0);
        _backWheel.Rotate(backRotation, 0, 0);
    }

    /// <summary>
    /// Moves each collider under its mesh in x and z while keeping the collider's own height.
    /// </summary>
    private void SetWheelCollidersPosition()
    {
        _frontWheelColliderTransform.position = new Vector3(_frontWheel.position.x, _frontWheelColliderTransform.position.y, _frontWheel.position.z);
        _backWheelColliderTransform.position = new Vector3(_backWheel.position.x, _backWheelColliderTransform.position.y, _backWheel.position.z);
    }

    private float GetRotation(WheelCollider wheelCollider)
    {
        // rpm/60 gives revolutions per second, times 360 gives degrees per second, and times
        // deltaTime gives degrees this frame. For example, 120 rpm at 0.02 s gives 14.4 degrees.
        return (wheelCollider.rpm / 60) * 360 * Time.deltaTime;
    }
}
