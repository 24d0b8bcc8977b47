/*
 * Moves the armature onto the bone's x and z position while keeping the armature's own height.
 */
using UnityEngine;

public class ArmatureBone : MonoBehaviour
{
    [SerializeField] private Transform _armature;
    [SerializeField] private Transform _bone;

    public void TranslateArmature()
    {
        _armature.position = new Vector3(_bone.position.x, _armature.position.y, _bone.position.z);
    }
}
