/*
 * While IsTaking is on, drives both hands toward the target transforms through animator IK, so
 * held objects sit in the character's hands. SetHands swaps the targets at any time. Unity calls
 * OnAnimatorIK only on animator layers with IK Pass enabled. One weight, _ikWeight, applies to
 * both position and rotation, and 1 places the hands fully on the targets. When IsTaking is off,
 * no IK goals are set in that pass.
 */
using UnityEngine;


public class TakeObjects : MonoBehaviour
{
    [SerializeField]
    private Animator _animator;

    [SerializeField]
    private Transform _leftHand;
    [SerializeField]
    private Transform _rightHand;

    [SerializeField]
    private float _ikWeight = 1f;

    public bool IsTaking;

    public void SetHands(Transform leftHand, Transform rightHand)
    {
        _leftHand = leftHand;
        _rightHand = rightHand;
    }

    private void OnAnimatorIK(int layerIndex)
    {
        if (_animator && IsTaking)
        {
            SetIK();
        }
    }

    private void SetIK()
    {
        IKPosition(AvatarIKGoal.LeftHand, _leftHand);
        IKRotation(AvatarIKGoal.LeftHand, _leftHand);

        IKPosition(AvatarIKGoal.RightHand, _rightHand);
        IKRotation(AvatarIKGoal.RightHand, _rightHand);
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
