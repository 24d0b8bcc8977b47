using UnityEngine;

/// <summary>
/// Sits on the bike; isSprint is true while the Sprint action is held.
/// </summary>
public class Sprint : MonoBehaviour
{
    public bool isSprint { get; private set; }

    private void Update()
    {
        isSprint = PlayerInput.BikeInput != null && PlayerInput.BikeInput.Main.Sprint.IsPressed();
    }
}
