/*
 * Widens the camera's field of view with bike speed, from its starting value up to _maxFOV, easing
 * toward that target each frame.
 */
using UnityEngine;

public class ChangeFOV : MonoBehaviour
{
    [SerializeField] private BikeController _bikeController;
    [SerializeField] private Camera _camera;[Space(20)]
    [SerializeField] private float _maxFOV;
    [SerializeField] private float _startSpeedForChangeFOV;
    [SerializeField] private float _endSpeedForChangeFOV;
    [SerializeField] private float _speed;

    private float _defaultFOV;
  
    private void Start()
    {
        _defaultFOV = _camera.fieldOfView;
    }

    private void Update()
    {
        // Speed is mapped to 0..1 between the two thresholds: with 20 and 40, speed 30 gives 0.5,
        // and anything below 20 keeps the default FOV.
        float speedForFOV = Mathf.Clamp01((_bikeController.CurrentSpeed - _startSpeedForChangeFOV) / (_endSpeedForChangeFOV - _startSpeedForChangeFOV));  
        
        float targetFOV = Mathf.Lerp(_defaultFOV, _maxFOV, speedForFOV);
        
        _camera.fieldOfView = Mathf.Lerp(_camera.fieldOfView, targetFOV, _speed * Time.deltaTime);
    }
}
