/*
 * Each frame, eases the handlebar's local yaw toward the front WheelCollider's steer angle while
 * keeping its own x and z.
 */
using UnityEngine;

public class Rudder : MonoBehaviour
{
    [SerializeField] private WheelCollider _frontWheelCollider;
    [SerializeField] private float _rotationSpeed = 20f;

    private void Update()
    {
        Quaternion targetRotation = Quaternion.Euler(
        transform.localEulerAngles.x,
        _frontWheelCollider.steerAngle,
        transform.localEulerAngles.z);

        // The blend fraction is 20·deltaTime, about a third of the remaining gap per frame at 60
        // fps.
        transform.localRotation = Quaternion.Slerp(transform.localRotation, targetRotation, _rotationSpeed * Time.deltaTime);
    }
}
