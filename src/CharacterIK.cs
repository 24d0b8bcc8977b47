/*
 * Moves and leans the rider from steering and throttle input, and pins the rider's hands and feet
 * to the handlebar and pedals during the animator's IK pass. Move runs every frame, blending
 * toward a sprint anchor or the seated spot and then applying lean. OnAnimatorIK applies the four
 * IK goals at one shared weight.
 */
using UnityEngine;

public class CharacterIK : MonoBehaviour
{
    [SerializeField] private Animator _animator;
    [SerializeField] private float _ikWeight = 1;
    [SerializeField] private Sprint _sprintScript;
    [SerializeField] private BikeController _bikeController;
    [SerializeField] private Transform _characterSprintPosition;

    [SerializeField] private Transform _leftPedal;
    [SerializeField] private Transform _rightPedal;
    [SerializeField] private Transform _leftRudderHandle;
    [SerializeField] private Transform _rightRudderHandle;

    public float RotationSpeed = 2f;
    public float MovementSpeed = 5f;
    [SerializeField] private float _tiltAngle = 15f;
    [SerializeField] private float _tiltOffset = 0.08f;

    private Vector3 _characterDefaultPosition;

    private void Start()
    {
        _characterDefaultPosition = transform.localPosition;
    }

    void Update()
    {
        Move();
    }

    private void Move()
    {
        float horizontalAxis = PlayerInput.GetValue<float>(PlayerActions.NewHorizontal);
        float verticalAxis = PlayerInput.GetValue<float>(PlayerActions.NewVertical);

        // The sprint pose is taken only while sprinting, pressing forward, and while
        // OneWheelIsGround returns true.
        if (_sprintScript.isSprint && verticalAxis > 0 && _bikeController.OneWheelIsGround())
        {
            transform.position = Vector3.Lerp(transform.position, _characterSprintPosition.position, Time.deltaTime * MovementSpeed);
        }
        else
        {
            // The stored x is replaced by the current one, so this blend returns only y and z; x
            // is left to the lean offset below.
            _characterDefaultPosition = new Vector3(transform.localPosition.x, _characterDefaultPosition.y, _characterDefaultPosition.z);
            transform.localPosition = Vector3.Lerp(transform.localPosition, _characterDefaultPosition, Time.deltaTime * MovementSpeed);
        }

        // Full right input (1) with a 15 degree tilt leans the rider toward −15 degrees about z.
        Quaternion targetRotation = Quaternion.Euler(transform.localEulerAngles.x, transform.localEulerAngles.y, -horizontalAxis * _tiltAngle);
        transform.localRotation = Quaternion.Slerp(transform.localRotation, targetRotation, Time.deltaTime * RotationSpeed);

        // Shifts sideways into the turn, for example 0.08 units at full input, using the same
        // RotationSpeed as the lean.
        Vector3 targetPosition = new Vector3(_tiltOffset * horizontalAxis, transform.localPosition.y, transform.localPosition.z);
        transform.localPosition = Vector3.Lerp(transform.localPosition, targetPosition, Time.deltaTime * RotationSpeed);
    }

    /// <summary>
    /// Unity calls this during the IK pass of an animator layer that has IK enabled.
    /// </summary>
    private void OnAnimatorIK(int layerIndex)
    {
        if (_animator)
        {
            SetIK();
        }
    }

    private void SetIK()
    {
        IKPosition(AvatarIKGoal.LeftFoot, _leftPedal);
        IKRotation(AvatarIKGoal.LeftFoot, _leftPedal);

        IKPosition(AvatarIKGoal.RightFoot, _rightPedal);
        IKRotation(AvatarIKGoal.RightFoot, _rightPedal);

        IKPosition(AvatarIKGoal.LeftHand, _leftRudderHandle);
        IKRotation(AvatarIKGoal.LeftHand, _leftRudderHandle);

        IKPosition(AvatarIKGoal.RightHand, _rightRudderHandle);
        IKRotation(AvatarIKGoal.RightHand, _rightRudderHandle);
    }

    private void IKPosition(AvatarIKGoal avatarIK, Transform targetPosition)
    {
        _animator.SetIKPositionWeight(avatarIK, _ikWeight);
        _animator.SetIKPosition(avatarIK, targetPosition.position);
    }

    private void IKRotation(AvatarIKGoal avatarIK, Transform targetRotation)
    {
        _animator.SetIKRotationWeight(avatarIK, _ikWeight);
        _animator.SetIKRotation(avatarIK, targetRotation.rotation);
    }
}
