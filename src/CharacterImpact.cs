/*
 * Shifts the rider's local position when the bike's velocity jolts. Each frame Update compares the
 * bike velocity plus the static ExternalForces against the previous frame's. When any axis changes
 * by at least its _difference, the Impact coroutine picks a clamped target opposite the change and
 * sets CharacterIK's MovementSpeed to 0. It eases the rider there before restoring that speed.
 * Other code can write ExternalForces and ExternalSpeed to push the rider and set the pace, and
 * ExternalSpeed is cleared when an impact ends.
 */
using System.Collections;
using UnityEngine;

public class CharacterImpact : MonoBehaviour
{
    [SerializeField] private Rigidbody _bikeRb;
    [SerializeField] private CharacterIK _characterIK;[Space(20)]
    [SerializeField] private Vector3 _maxPosition;
    [SerializeField] private Vector3 _minPosition;[Space(20)]
    [SerializeField] private Vector3 _divider;[Space(20)]
    [SerializeField] private Vector3 _difference;[Space(20)]
    [SerializeField] private float _dampingExternalForces;
    [SerializeField] private float _rumbleTime;
    /// <summary>
    /// Static, so shared by every instance; Start resets it to zero.
    /// </summary>
    public static Vector3 ExternalForces;
    public static float ExternalSpeed;

    private BikeController _bikeController;
    
    private Vector3 _velocity;
    private Vector3 _lastVelocity;
    private Vector3 _lastBikeVelocity;

    private Coroutine _coroutine;
    private float _lastBikeSpeed;
    private float _defaultMovementSpeed;

    private void Start()
    {
        _bikeController = _bikeRb.GetComponent<BikeController>();
        
        _defaultMovementSpeed = _characterIK.MovementSpeed;
        ExternalForces = Vector3.zero;
    }

    private void Update()
    {
        // Adding ExternalForces lets an outside push register as a sudden velocity change.
        _velocity = _bikeRb.linearVelocity + ExternalForces;
        ImpactLogic();
        
        void ImpactLogic()
        {
            if (CheckVelocity())
            {
                // The faster of the speeds before and after sets the push's pace, so a jolt from
                // rest still moves the rider.
                _lastBikeSpeed = Mathf.Max(_lastBikeVelocity.magnitude, _bikeRb.linearVelocity.magnitude);
                // Only one impact runs at a time; jolts detected during it start nothing new.
                if (_coroutine == null)
                {
                    _coroutine = StartCoroutine(Impact());
                }
            }
            
            // Stored every frame, even mid-impact, so each check compares consecutive frames only.
            _lastVelocity = _velocity;
            _lastBikeVelocity = _bikeRb.linearVelocity;
        }
        
        bool CheckVelocity()
        {
            bool x = Mathf.Abs(_velocity.x - _lastVelocity.x) >= _difference.x;
            bool y = Mathf.Abs(_velocity.y - _lastVelocity.y) >= _difference.y;
            bool z = Mathf.Abs(_velocity.z - _lastVelocity.z) >= _difference.z;
            return x || y || z;
        }
    }

    private IEnumerator Impact()
    {
        Vector3 targetPosition = CalculationTargetPosition();

        // The rumble fires only for bike-driven impacts, not when ExternalSpeed sets the pace.
        if (ExternalSpeed <= 0)
        {
            CalculationRamble(); 
        }
        _characterIK.MovementSpeed = 0f;
        
        // The Lerp factor is speed times frame time, so the rider covers a share of the remaining
        // distance each frame, and the loop ends within 0.1 units of the target.
        while (Vector3.Distance(transform.localPosition, targetPosition) > 0.1f)
        {                 
            float movementSpeed = ExternalSpeed > 0 ? ExternalSpeed : _lastBikeSpeed;
            
            transform.localPosition = Vector3.Lerp(transform.localPosition, targetPosition, movementSpeed * Time.deltaTime);
            
            yield return null;
        }
        
        ExternalSpeed = 0;
        _characterIK.MovementSpeed = _defaultMovementSpeed;
        _coroutine = null;
    }

    private Vector3 CalculationTargetPosition()
    {
        // The rider is pushed opposite to the velocity change; the push, in the parent's space, is
        // scaled per axis by _divider, added to the rider's local position and kept within
        // _minPosition.._maxPosition.
        Vector3 force = _lastVelocity - _velocity;
        
        Vector3 targetLocalPosition = transform.parent.InverseTransformPoint(transform.position + force) - transform.localPosition;
        // With a push of (0, 0, -4) in parent space and _divider (1, 1, 2), the offset becomes (0,
        // 0, -2).
        targetLocalPosition.x /= _divider.x;
        targetLocalPosition.y /= _divider.y;
        targetLocalPosition.z /= _divider.z;
        
        return ClampTargetPosition(transform.localPosition + targetLocalPosition);

        Vector3 ClampTargetPosition(Vector3 targetPosition)
        {
            targetPosition.x = Mathf.Clamp(targetPosition.x, _minPosition.x, _maxPosition.x);
            targetPosition.y = Mathf.Clamp(targetPosition.y, _minPosition.y, _maxPosition.y);
            targetPosition.z = Mathf.Clamp(targetPosition.z, _minPosition.z, _maxPosition.z);
            return targetPosition;
        }
    }
    
    private void CalculationRamble()
    {
        // Strength is the change in bike speed relative to ForwardMaxSpeed, clamped to 0..1: a
        // drop from 15 to 5 with ForwardMaxSpeed 20 gives 0.5.
        float force = Mathf.Clamp01(Mathf.Abs(_lastBikeVelocity.magnitude - _bikeRb.linearVelocity.magnitude) / _bikeController.ForwardMaxSpeed);
        Ramble.RamblePulse = new Vector3(force, force, _rumbleTime);
    }
}
