// Stand-in for the Unity Input System's device state and update (package com.unity.inputsystem): the
// controls that the host presses by binding path, sampled once at the start of each frame.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine.InputSystem.DualShock;

namespace UnityEngine.InputSystem
{
    // Control values by lower-case path: a button or trigger under its own path, a 2D control (stick, dpad,
    // mouse position, delta, scroll) under "<path>/x" and "<path>/y".
    internal static class InputState
    {
        private static readonly string[] TwoD =
            { "<gamepad>/leftstick", "<gamepad>/rightstick", "<gamepad>/dpad", "<mouse>/position", "<mouse>/delta", "<mouse>/scroll" };
        // Controls that report a change: what the host sets before a frame is seen in that frame only.
        private static readonly string[] PerFrame = { "<mouse>/delta", "<mouse>/scroll" };

        private static readonly Dictionary<string, float> Live = new Dictionary<string, float>();
        // Buttons pressed since the last frame: a press and release between two frames still counts for one frame.
        private static readonly HashSet<string> Taps = new HashSet<string>();
        internal static Dictionary<string, float> Frame = new Dictionary<string, float>();
        internal static Dictionary<string, float> LastFrame = new Dictionary<string, float>();
        internal static readonly List<InputAction> EnabledActions = new List<InputAction>();
        internal static readonly Keyboard Keyboard = new Keyboard();
        internal static readonly Mouse Mouse = new Mouse();

        [ModuleInitializer]
        internal static void RegisterHooks()
        {
            EngineLoop.FrameStart += Sample;
            EngineLoop.Reset += Clear;
        }

        private static void Sample()
        {
            LastFrame = Frame;
            Frame = new Dictionary<string, float>(Live);
            foreach (string tap in Taps) Frame[tap] = 1f;
            Taps.Clear();
            foreach (string control in PerFrame)
            {
                Live.Remove(control + "/x");
                Live.Remove(control + "/y");
            }
            Input.UpdateAxes();
            foreach (InputAction action in EnabledActions.ToArray()) action.Update();
        }

        private static void Clear()
        {
            foreach (InputAction action in EnabledActions.ToArray()) action.Disable();
            Live.Clear();
            Taps.Clear();
            Frame.Clear();
            LastFrame.Clear();
            Gamepad.current = null;
            Input.ResetAxes();
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
        }

        internal static float Get(Dictionary<string, float> state, string path) => state.TryGetValue(path, out float v) ? v : 0f;

        private static bool IsTwoD(string path) => Array.IndexOf(TwoD, path) >= 0;

        // A path as the host names it: lower case; a gamepad path connects a gamepad, "<DualShockGamepad>" a DualShock.
        private static string Normalize(string path)
        {
            string p = path.ToLowerInvariant();
            if (p.StartsWith("<dualshockgamepad>"))
            {
                if (!(Gamepad.current is DualShockGamepad)) Gamepad.current = new DualShockGamepad();
                return "<gamepad>" + p.Substring("<dualshockgamepad>".Length);
            }
            if (p.StartsWith("<gamepad>") && Gamepad.current == null) Gamepad.current = new Gamepad();
            return p;
        }

        // "<gamepad>/leftstick/up" -> stick "<gamepad>/leftstick", direction "up".
        private static bool SplitDirection(string path, out string stick, out string direction)
        {
            int i = path.LastIndexOf('/');
            stick = i > 0 ? path.Substring(0, i) : path;
            direction = i > 0 ? path.Substring(i + 1) : "";
            return IsTwoD(stick) && (direction == "up" || direction == "down" || direction == "left" || direction == "right");
        }

        internal static void SetButton(string path, bool pressed)
        {
            string p = Normalize(path);
            if (SplitDirection(p, out string stick, out string direction))
            {
                string axis = stick + (direction == "up" || direction == "down" ? "/y" : "/x");
                float sign = direction == "up" || direction == "right" ? 1f : -1f;
                if (pressed) Live[axis] = sign;
                else if (Get(Live, axis) * sign > 0f) Live[axis] = 0f;
            }
            else if (pressed)
            {
                Live[p] = 1f;
                Taps.Add(p);
            }
            else
            {
                Live.Remove(p);
            }
        }

        internal static void SetVector(string path, Vector2 value)
        {
            string p = Normalize(path);
            Live[p + "/x"] = value.x;
            Live[p + "/y"] = value.y;
        }

        internal static void MoveMouse(Vector2 position)
        {
            Vector2 old = new Vector2(Get(Live, "<mouse>/position/x"), Get(Live, "<mouse>/position/y"));
            Vector2 delta = new Vector2(Get(Live, "<mouse>/delta/x"), Get(Live, "<mouse>/delta/y")) + position - old;
            SetVector("<mouse>/delta", delta);
            SetVector("<mouse>/position", position);
        }

        // Releases buttons and centres sticks; the mouse stays where it is.
        internal static void ReleaseAll()
        {
            Vector2 mouse = new Vector2(Get(Live, "<mouse>/position/x"), Get(Live, "<mouse>/position/y"));
            Live.Clear();
            Taps.Clear();
            SetVector("<mouse>/position", mouse);
        }

        // A control's value in this frame (or in the state given): a 2D control gives its vector, any other its value in x.
        internal static Vector2 Read(string path, Dictionary<string, float> state = null)
        {
            state = state ?? Frame;
            if (IsTwoD(path)) return new Vector2(Get(state, path + "/x"), Get(state, path + "/y"));
            if (path == "<keyboard>/anykey")
            {
                foreach (KeyValuePair<string, float> control in state)
                    if (control.Key.StartsWith("<keyboard>/") && control.Value > 0f) return new Vector2(1f, 0f);
                return Vector2.zero;
            }
            int i = path.LastIndexOf('/');
            if (i > 0 && IsTwoD(path.Substring(0, i)))
            {
                Vector2 v = Read(path.Substring(0, i), state);
                switch (path.Substring(i + 1))
                {
                    case "up": return new Vector2(Math.Max(0f, v.y), 0f);
                    case "down": return new Vector2(Math.Max(0f, -v.y), 0f);
                    case "left": return new Vector2(Math.Max(0f, -v.x), 0f);
                    case "right": return new Vector2(Math.Max(0f, v.x), 0f);
                    case "x": return new Vector2(v.x, 0f);
                    case "y": return new Vector2(v.y, 0f);
                }
            }
            return new Vector2(Get(state, path), 0f);
        }

        internal static InputDevice DeviceOf(string path)
        {
            if (path.StartsWith("<keyboard>")) return Keyboard;
            if (path.StartsWith("<mouse>")) return Mouse;
            return path.StartsWith("<gamepad>") ? Gamepad.current : null;
        }
    }
}

namespace UnityEngine
{
    public static partial class Host
    {
        // Paths as in bindings: "<Keyboard>/w", "<Mouse>/leftButton", "<Gamepad>/buttonSouth", "<Gamepad>/leftStick/up",
        // "<Gamepad>/dpad/left". A "<DualShockGamepad>/..." path makes the gamepad a DualShock. Seen from the next frame.
        public static void Press(string bindingPath) => InputSystem.InputState.SetButton(bindingPath, true);
        public static void Release(string bindingPath) => InputSystem.InputState.SetButton(bindingPath, false);
        // Screen position; the move is also the mouse delta of the next frame.
        public static void MoveMouse(Vector2 position) => InputSystem.InputState.MoveMouse(position);
        // A 2D control: "<Gamepad>/leftStick", "<Gamepad>/rightStick", "<Gamepad>/dpad", "<Mouse>/scroll" (one frame).
        public static void SetStick(string path, Vector2 value) => InputSystem.InputState.SetVector(path, value);
        public static void ReleaseAll() => InputSystem.InputState.ReleaseAll();
    }
}
