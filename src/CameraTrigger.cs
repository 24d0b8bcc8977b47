/*
 * When an object tagged Player enters this trigger and the rig's current config differs from this
 * one, fires the event and has the SwitchPoint move the camera to this config.
 */
using UnityEngine;
using UnityEngine.Events;


public class CameraTrigger : MonoBehaviour
{
    [SerializeField]
    private CafeCameraRig _cafeCameraRig;

    [SerializeField]
    private CameraConfig _config;
    [SerializeField]
    private SwitchPoint _lastSwitchPoint;

    [SerializeField]
    private SwitchPoint _switchPoint;

    [SerializeField]
    private UnityEvent _onTriggerEnterEvent;

    private void OnTriggerEnter(Collider other)
    {
        if(other.CompareTag("Player") && !_config.ComparisonConfigs(_cafeCameraRig.CameraConfig))
        {
            _onTriggerEnterEvent.Invoke();

            // The previous switch point's coroutine is stopped first, so two switches never drive
            // the rig's position at once.
            _lastSwitchPoint.StopAllCoroutines();
            _switchPoint.Switch(_config);
        }
    }
}
