// Stand-in for the Unity Input System's controls and devices (UnityEngine.InputSystem.InputControl, InputDevice,
// Keyboard, Mouse, Gamepad): the device that a control belongs to, and the gamepad's rumble motors.
namespace UnityEngine.InputSystem
{
    public class InputControl
    {
        internal InputControl(InputDevice device) { this.device = device; }

        public InputDevice device { get; }
    }

    public class InputDevice
    {
        internal InputDevice() { }
    }

    public class Keyboard : InputDevice
    {
        internal Keyboard() { }
    }

    public class Mouse : InputDevice
    {
        internal Mouse() { }
    }

    public class Gamepad : InputDevice
    {
        private float _lowFrequency;
        private float _highFrequency;

        internal Gamepad() { }

        // Null until the host uses a gamepad control.
        public static Gamepad current { get; internal set; }

        public void SetMotorSpeeds(float lowFrequency, float highFrequency)
        {
            _lowFrequency = lowFrequency;
            _highFrequency = highFrequency;
        }
    }
}
