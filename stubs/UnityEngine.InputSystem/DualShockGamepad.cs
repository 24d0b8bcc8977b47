// Stand-in for UnityEngine.InputSystem.DualShock.DualShockGamepad (Unity Input System package): the PlayStation
// gamepad, made current by a host "<DualShockGamepad>/..." path.
namespace UnityEngine.InputSystem.DualShock
{
    public class DualShockGamepad : Gamepad
    {
        internal DualShockGamepad() { }
    }
}
