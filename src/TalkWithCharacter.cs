/*
 * Turns FirstCharacter about its vertical axis to face SecondCharacter, or back to a saved default
 * rotation. Each public call stops running coroutines first, so only one turn runs at a time. A
 * character with a KinematicCharacterMotor is turned through the motor and is never turned back.
 */
using System.Collections;
using KinematicCharacterController;
using UnityEngine;

public class TalkWithCharacter : MonoBehaviour
{
    public Transform FirstCharacter;
    public Transform SecondCharacter;

    /// <summary>
    /// Captured from FirstCharacter's rotation at Awake and again whenever a new second character
    /// is set.
    /// </summary>
    private Quaternion _defaultCharacterRotation;

    private void Awake()
    {
        SetAwakeSettings();
    }

    public void SetAwakeSettings()
    {
        if(FirstCharacter != null)
        {
            _defaultCharacterRotation = FirstCharacter.rotation;
        }
    }

    public void SetSecondCharacter(Transform secondCharacter)
    {
        SecondCharacter = secondCharacter;
        // Re-saves the default, so the rotation FirstCharacter has at this moment becomes the one
        // RotateToDefault returns to.
        SetAwakeSettings();
    }

    public void RotateToCharacter()
    {
        StopAllCoroutines();
        StartCoroutine(Rotate());
    }

    public void RotateToDefault()
    {
        StopAllCoroutines();
        StartCoroutine(RotateToDefaultCoroutine());
    }

    public void StopRotate()
    {
        StopAllCoroutines();
    }

    private IEnumerator Rotate()
    {
        Vector3 directionToTarget = SecondCharacter.position - FirstCharacter.position;
        // Flattened so only horizontal facing changes even when the characters stand at different
        // heights.
        directionToTarget.y = 0f;

        // Characters at almost the same spot give no usable direction, so nothing turns.
        if (directionToTarget.sqrMagnitude < 0.001f)
        {
            yield break; 
        }

        Quaternion firstCharacterTargetRotation = Quaternion.LookRotation(directionToTarget, Vector3.up);

        if (FirstCharacter.TryGetComponent(out KinematicCharacterMotor firstCharacterMotor))
        {
            // The target yaw is fixed when the coroutine starts. Each frame Slerp covers 3 ×
            // deltaTime of the remaining angle, about 5% at 60 fps, so the turn eases out until
            // within 0.01 degrees.
            while (CheckRotation(FirstCharacter.eulerAngles.y, firstCharacterTargetRotation.eulerAngles.y))
            {
                Quaternion currentRotation = FirstCharacter.rotation;
                // Keeps the current X and Z angles so only yaw changes.
                Quaternion targetRotationWithLimitedX = Quaternion.Euler(currentRotation.eulerAngles.x, firstCharacterTargetRotation.eulerAngles.y, currentRotation.eulerAngles.z);
                firstCharacterMotor.SetRotation(Quaternion.Slerp(currentRotation, targetRotationWithLimitedX, 3f * Time.deltaTime), true);
                yield return null;
            }
        }
        else
        {
            while (CheckRotation(FirstCharacter.eulerAngles.y, firstCharacterTargetRotation.eulerAngles.y))
            {
                Quaternion currentRotation = FirstCharacter.rotation;
                Quaternion targetRotationWithLimitedX = Quaternion.Euler(currentRotation.eulerAngles.x, firstCharacterTargetRotation.eulerAngles.y, currentRotation.eulerAngles.z);
                FirstCharacter.rotation = Quaternion.Slerp(currentRotation, targetRotationWithLimitedX, 3f * Time.deltaTime); // Only rotation for y axis
                yield return null;
            }
        }
    }
    
    private IEnumerator RotateToDefaultCoroutine()
    {
        if (FirstCharacter.TryGetComponent(out KinematicCharacterMotor _))
        {
            // Characters with a motor are left as they are.
            yield break;
        }
        else
        {
            while (CheckRotation(FirstCharacter.eulerAngles.y, _defaultCharacterRotation.eulerAngles.y))
            {
                Quaternion currentRotation = FirstCharacter.rotation;
                Quaternion targetRotationWithLimitedX = Quaternion.Euler(currentRotation.eulerAngles.x, _defaultCharacterRotation.eulerAngles.y, currentRotation.eulerAngles.z);
                FirstCharacter.rotation =  Quaternion.Slerp(currentRotation, targetRotationWithLimitedX, 3f * Time.deltaTime);
                yield return null;
            }
        }
    }

    private bool CheckRotation(float y, float targetY)
    {
        // DeltaAngle wraps around, so 359 and 1 count as 2 degrees apart rather than 358.
        return Mathf.Abs(Mathf.DeltaAngle(y, targetY)) > 0.01f;
    }
}
