// Stand-in for UnityEngine.Input (Unity's legacy input manager) and KeyCode: reads the same host controls as the
// Input System stand-in, sampled at the start of each frame.
using System;
using UnityEngine.InputSystem;

namespace UnityEngine
{
    /// <summary>
    /// Only these keys are defined; their values match Unity's.
    /// </summary>
    public enum KeyCode
    {
        P = 112,
        R = 114,
        T = 116,
    }

    public static class Input
    {
        private static readonly string[] MouseButtons = { "<mouse>/leftbutton", "<mouse>/rightbutton", "<mouse>/middlebutton" };
        // Default input manager axes: keys move the value at 3 per second (sensitivity and gravity 3, snap), the
        // left stick gives its value directly.
        private static readonly string[] AxisNames = { "Horizontal", "Vertical" };
        private static readonly string[][] AxisKeys =
        {
            new[] { "<keyboard>/d", "<keyboard>/rightarrow", "<keyboard>/a", "<keyboard>/leftarrow", "<gamepad>/leftstick/x" },
            new[] { "<keyboard>/w", "<keyboard>/uparrow", "<keyboard>/s", "<keyboard>/downarrow", "<gamepad>/leftstick/y" },
        };
        private static readonly float[] AxisValues = new float[2];

        public static Vector3 mousePosition => InputState.Read("<mouse>/position");

        public static bool GetKeyDown(KeyCode key) => Down("<keyboard>/" + key.ToString().ToLowerInvariant());
        public static bool GetMouseButton(int button) => InputState.Get(InputState.Frame, MouseButtons[button]) > 0f;
        public static bool GetMouseButtonDown(int button) => Down(MouseButtons[button]);

        public static float GetAxis(string axisName)
        {
            int i = Array.IndexOf(AxisNames, axisName);
            if (i < 0) throw new ArgumentException($"Input Axis {axisName} is not setup.");
            float stick = InputState.Read(AxisKeys[i][4]).x;
            return Math.Abs(stick) > Math.Abs(AxisValues[i]) ? stick : AxisValues[i];
        }

        private static bool Down(string path) =>
            InputState.Get(InputState.Frame, path) > 0f && InputState.Get(InputState.LastFrame, path) <= 0f;

        private static float Key(string path) => InputState.Get(InputState.Frame, path) > 0f ? 1f : 0f;

        internal static void UpdateAxes()
        {
            for (int i = 0; i < AxisValues.Length; i++)
            {
                string[] keys = AxisKeys[i];
                float target = Math.Max(Key(keys[0]), Key(keys[1])) - Math.Max(Key(keys[2]), Key(keys[3]));
                float value = AxisValues[i];
                if (value * target < 0f) value = 0f;
                AxisValues[i] = Mathf.MoveTowards(value, target, 3f * Time.unscaledDeltaTime);
            }
        }

        internal static void ResetAxes() => Array.Clear(AxisValues, 0, AxisValues.Length);
    }
}
