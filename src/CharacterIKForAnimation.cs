/*
 * During the Animator's IK pass, pins the feet to two pedal transforms, and the hands to two
 * rudder-handle transforms in both position and rotation, all at one shared weight.
 */
using UnityEngine;

public class CharacterIKForAnimation : MonoBehaviour
{
    [SerializeField]
    private Animator _animator;

    [SerializeField]
    private float _ikWeight = 1f;

    [SerializeField]
    private Transform _leftPedal;

    [SerializeField]
    private Transform _rightPedal;

    [SerializeField]
    private Transform _leftRudderHandle;

    [SerializeField]
    private Transform _rightRudderHandle;

    /// <summary>
    /// Unity calls this for each animator layer that has IK Pass enabled. When no Animator is
    /// assigned, no goals are set.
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
        IKPosition(AvatarIKGoal.RightFoot, _rightPedal);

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
