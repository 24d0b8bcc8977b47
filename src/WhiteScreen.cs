using UnityEngine;

/// <summary>
/// Marks the white full-screen image that Flash shows. No members.
/// </summary>
public class WhiteScreen : MonoBehaviour
{
}
