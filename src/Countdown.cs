using UnityEngine;

/// <summary>
/// No members; a serialized field type that nothing calls into.
/// </summary>
public class Countdown : MonoBehaviour
{
}
