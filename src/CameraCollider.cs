/*
 * Keeps the follow camera out of walls and fades the bike when the camera comes close. Each frame
 * CameraCorrection sphere-casts between the pivot and the camera and picks a local z target:
 * pulled in to a hit, or eased back toward CurrentMaxDistance. That target is clamped against the
 * bike's position, the camera is moved and its grandparent raised, and a Transparency value is set
 * on the listed materials. The static CurrentMaxDistance is shared and also written by
 * TunnelCamera.
 */
using UnityEngine;

public class CameraCollider : MonoBehaviour
{
    [SerializeField] private Transform _bike;
    [SerializeField] private Transform _tiltCollider;
    [SerializeField] private Renderer[] _materials;
    [SerializeField] private float _distanceToWall;
    [SerializeField] private float _followReturnSpeed;
    [SerializeField] private float _minDistance;
    [SerializeField] private float _fadeMaxDistance;
    [SerializeField] private float _fadeMinDistance;
    [SerializeField] private float _returnSphereRadius;
    [SerializeField] private LayerMask _cameraLayerMask;
    [SerializeField] private LayerMask _parentLayerMask;

    [HideInInspector] public float MaxDistance;
    [HideInInspector] public static float CurrentMaxDistance;

    private float _targetY;
    private float _targetZ;
    private float _distanceToBike;
    private float _lastTransparency;
    private GhostMode _ghostMode;

    private void Awake()
    {
        MaxDistance = transform.localPosition.z;
        CurrentMaxDistance = MaxDistance;
        _ghostMode = FindFirstObjectByType<GhostMode>();
    }

    public void CameraCorrection(Vector3 parentPosition, Vector3 cameraPosition)
    {
        _tiltCollider.position = parentPosition;
        Checks(parentPosition, cameraPosition);
        UpdatePosition(parentPosition);
        DecreaseTransparency();
    }
    private void Checks(Vector3 parentPosition, Vector3 cameraPosition)
    {
        if (CheckWall(parentPosition, cameraPosition, out RaycastHit hit))
        {
            // The camera sits behind its parent at negative local z, so the hit distance is
            // negated.
            _targetZ = -Vector3.Distance(transform.parent.position, hit.point);
        }
        else
        {
            // While a parent-layer object still overlaps the camera, _targetZ keeps its previous
            // value instead of easing back out.
            if (!Physics.CheckSphere(transform.position, _returnSphereRadius, _parentLayerMask))
            {
                transform.localPosition = Vector3.Lerp(transform.localPosition, new Vector3(0, 0, CurrentMaxDistance), _followReturnSpeed * Time.deltaTime);
                _targetZ = transform.localPosition.z;
            }
        }
    }
    private bool CheckWall(Vector3 parentPosition, Vector3 cameraPosition, out RaycastHit hit)
    {
        Vector3 direction = parentPosition - cameraPosition;
        float distance = Vector3.Distance(cameraPosition, parentPosition);
        // With nothing of the camera layer in the way, the cast back starts from the parent.
        Vector3 start = Physics.SphereCast(cameraPosition, _distanceToWall, direction, out RaycastHit cameraHit, distance, _cameraLayerMask) ? cameraHit.point : parentPosition;
        Vector3 sphereCastDirection = cameraPosition - start;

        return Physics.SphereCast(start, _distanceToWall, sphereCastDirection, out hit, distance, _parentLayerMask);
    }

    private void UpdatePosition(Vector3 parentPosition)
    {
        Vector3 projectedPosition = new(transform.root.position.x, _bike.position.y, transform.root.position.z);
        // Signed distance of the bike ahead of the root along the bike's forward, measured at the
        // bike's height.
        _distanceToBike = Vector3.Dot(_bike.position - projectedPosition, _bike.forward);
        // CurrentMaxDistance is the farthest-back (most negative) bound, and _minDistance plus the
        // bike offset is the nearest.
        _targetZ = Mathf.Clamp(_targetZ, CurrentMaxDistance, _minDistance + _distanceToBike);
        // Stops this step from moving the camera further back; backing out happens only through
        // the eased return in Checks.
        if(_targetZ < transform.localPosition.z && _targetZ < 0) _targetZ = transform.localPosition.z;
        // The rig rises as the camera pulls in: with MaxDistance −6 and _targetZ −2, the
        // grandparent's local y becomes 1.
        _targetY = (_targetZ - MaxDistance) / 4;

        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, _targetZ);
        transform.parent.parent.localPosition = new Vector3(transform.parent.parent.localPosition.x, _targetY, transform.parent.parent.localPosition.z);
    }
    private void DecreaseTransparency()
    {
        if (_ghostMode.IsGhost) return;

        // Example: fade distances 1 and 3, camera at z −2 and bike offset 0 give (2 − 1 + 0) / 2 =
        // 0.5.
        float transparency = (Mathf.Abs(transform.localPosition.z) - _fadeMinDistance + _distanceToBike) / (_fadeMaxDistance - _fadeMinDistance);
        transparency = Mathf.Clamp01(transparency);
        // Materials are only rewritten when the value changes.
        if (transparency == _lastTransparency) return;

        foreach (Renderer renderer in _materials)
        {
            foreach (Material material in renderer.materials)
            {
                material.SetFloat("Transparency", transparency);
            }
        }

        _lastTransparency = transparency;
    }
}
