using UnityEngine;

public class WheelColliderSpheres : MonoBehaviour
{
    /// <summary>
    /// Moved every physics step so that its local x and y are zero and its local z matches the
    /// chosen point.
    /// </summary>
    [SerializeField] private WheelCollider _wheelCollider;
    [SerializeField] private Transform _firstBorder;
    [SerializeField] private Transform _secondBorder;
    [SerializeField] private Transform _center;
    [SerializeField] private int _countRay;
    [SerializeField] private float _wheelRadius;
    [SerializeField] private LayerMask _layerMask;
    /// <summary>
    /// Hysteresis margin in world units: a different point must hit at least this much closer than
    /// the current one before the target switches.
    /// </summary>
    [SerializeField] private float _switchThreshold = 0.02f;

    /// <summary>
    /// Stores the ray count the points were built for, so a change to _countRay at runtime triggers
    /// a rebuild.
    /// </summary>
    private float _lastCountRay;
    private Transform[] _points;

    /// <summary>
    /// A value of -1 means no contact is chosen yet. SetPoints resets it whenever the point array
    /// is rebuilt.
    /// </summary>
    private int _currentTargetIndex = -1;

    private void Awake()
    {
        SetPoints();
    }

    private void FixedUpdate()
    {
        if (_countRay != _lastCountRay)
        {
            SetPoints();
        }

        // One ray per generated point is cast from _center, reaching at most _wheelRadius. The
        // shortest hit becomes the candidate.
        float minDistance = float.MaxValue;
        float currentHitDistance = float.MaxValue;
        int bestPointIndex = -1;
        for (int i = 0; i < _points.Length; i++)
        {
            Vector3 direction = (_points[i].position - _center.position).normalized;
            if (Physics.Raycast(_center.position, direction, out RaycastHit hit, _wheelRadius, _layerMask))
            {
                if (i == _currentTargetIndex) currentHitDistance = hit.distance;
                if (hit.distance < minDistance)
                {
                    minDistance = hit.distance;
                    bestPointIndex = i;
                }
            }
        }

        // When no ray hits anything, the target and the collider position stay as they were on the
        // previous step.
        if (bestPointIndex != -1)
        {
            if (_currentTargetIndex == -1)
            {
                _currentTargetIndex = bestPointIndex;
            }
            else
            {
                // currentHitDistance stays MaxValue when the current point's ray hits nothing.
                // A new contact wins only if it is more than _switchThreshold closer than the
                // current point, which stops flicker between near-equal hits.
                if (currentHitDistance - minDistance > _switchThreshold)
                {
                    _currentTargetIndex = bestPointIndex;
                }
            }
            
            _wheelCollider.transform.localPosition = new Vector3(0, 0, _points[_currentTargetIndex].localPosition.z);
        }
    }

    private void SetPoints()
    {
        ClearPoints();
        _currentTargetIndex = -1;

        _lastCountRay = _countRay;
        Vector3 vector_first = _firstBorder.transform.position - _center.position;
        Vector3 vector_second = _secondBorder.transform.position - _center.position;
        // Splits the angle between the two border directions into _countRay equal steps. For
        // example, 90° with 6 rays gives 15°, so the points sit at 0°, 15° and so on up to 75°
        // from the first border. Expects _countRay of at least 1.
        float rotationStep = Mathf.Abs(Vector3.SignedAngle(vector_first, vector_second, -transform.up) / _countRay);
        // Every point is placed at the first border's distance from _center.
        float distanceFromCenter = Vector3.Distance(_center.position, _firstBorder.position);

        _points = new Transform[_countRay];
        _points[0] = new GameObject("point" + 0.ToString()).transform;
        _points[0].SetParent(_center);
        _points[0].localPosition = _firstBorder.localPosition;

        for (int i = 1; i < _countRay; i++)
        {
            _points[i] = new GameObject("point " + i.ToString()).transform;
            _points[i].SetParent(_center);
            
            Vector3 prevDirection = _points[i - 1].position - _center.position;
            // Each point is the previous one rotated by one step about transform.right, then
            // rescaled to distanceFromCenter.
            Vector3 newDirection = Quaternion.AngleAxis(rotationStep, transform.right) * prevDirection;
            _points[i].position = _center.position + newDirection.normalized * distanceFromCenter;
        }
    }

    private void ClearPoints()
    {
        // Destroy is deferred until the end of the frame, so children remain in place while this
        // loop iterates over them by index.
        for (int i = 0; i < _center.childCount; i++)
        {
            Transform child = _center.GetChild(i);
            if (child.name != _wheelCollider.name && child.name != _firstBorder.name && child.name != _secondBorder.name)
            {
                Destroy(child.gameObject);
            }
        }
    }
}
