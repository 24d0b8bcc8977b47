/*
 * Changes the camera's maximum follow distance while the player is inside tunnel triggers.
 */
using UnityEngine;

public class TunnelCamera : MonoBehaviour
{
    [SerializeField] private float _tunnelMaxDistance;
    [SerializeField] private float _changeSpeed;

    private CameraCollider _cameraCollider;
    private BikeController _bike;
    private static float _currentTunnelMaxDistance;
    /// <summary>
    /// Shared by every tunnel, so overlapping triggers keep the tunnel distance until the last
    /// player collider has left all of them.
    /// </summary>
    private static int _counterPlayerObject;
    private bool _inTrigger;

    private void Start()
    {
        _cameraCollider = FindObjectOfType<CameraCollider>();
        _bike = FindObjectOfType<BikeController>();
        _currentTunnelMaxDistance = _cameraCollider.MaxDistance;
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player")) _counterPlayerObject += 1;

        if (other.CompareTag("Player") && _counterPlayerObject > 0f)
        {
            _inTrigger = true;
            _currentTunnelMaxDistance = _tunnelMaxDistance;
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player")) _counterPlayerObject -= 1;

        // Restores the default distance when no player collider remains inside any tunnel.
        if (_counterPlayerObject <= 0f)
        {
            _inTrigger = false;
            _currentTunnelMaxDistance = _cameraCollider.MaxDistance;
        }
    }
    private void Update()
    {
        float projection = 0;
        if (_inTrigger)
        {
            // Offset of the bike ahead of the camera pivot along the bike's forward, added to the
            // tunnel distance.
            projection = Vector3.Dot(_bike.transform.position - _cameraCollider.transform.parent.transform.position, _bike.transform.forward);
        }
        // Every instance eases the shared value each frame; instances the player is not inside add
        // no offset.
        CameraCollider.CurrentMaxDistance = Mathf.Lerp(CameraCollider.CurrentMaxDistance, _currentTunnelMaxDistance + projection, _changeSpeed * Time.deltaTime);
    }
}
