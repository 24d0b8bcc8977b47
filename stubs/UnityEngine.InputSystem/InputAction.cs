// Stand-in for UnityEngine.InputSystem.InputAction (Unity Input System package): an action over binding paths and
// 1DAxis / 2DVector composites, updated at the start of each frame from the host's controls.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public enum InputActionType
    {
        Value,
        Button,
    }

    public class InputAction
    {
        private const float PressPoint = 0.5f;

        private readonly InputActionType _type;
        private readonly List<Binding> _bindings = new List<Binding>();
        private bool _enabled;
        private Vector2 _value;
        private float _magnitude;
        private bool _pressed;
        private string _controlPath;
        private int _pressedFrame = -1;
        private int _releasedFrame = -1;

        public event Action<CallbackContext> performed;

        public InputAction() { }
        /// <summary>
        /// Unity's constructor takes an optional name first, then the type, binding, interactions,
        /// processors and expected control type; this one takes only the type.
        /// </summary>
        public InputAction(InputActionType type) { _type = type; }

        public bool enabled => _enabled;

        public void AddBinding(string path) => _bindings.Add(new Binding { Path = path.ToLowerInvariant() });

        // "1DAxis" (parts Negative, Positive) or "2DVector" (parts Up, Down, Left, Right).
        public CompositeSyntax AddCompositeBinding(string composite)
        {
            Binding binding = new Binding { Composite = composite.ToLowerInvariant(), Parts = new List<(string, string)>() };
            _bindings.Add(binding);
            return new CompositeSyntax(binding);
        }

        public void Enable()
        {
            if (_enabled) return;
            _enabled = true;
            InputState.EnabledActions.Add(this);
            // A button held while the action is enabled does not count as a press; a value is checked at the next update.
            if (_type == InputActionType.Button)
            {
                Evaluate(out _value, out _magnitude, out _controlPath);
                _pressed = _magnitude >= PressPoint;
            }
        }

        public void Disable()
        {
            _enabled = false;
            InputState.EnabledActions.Remove(this);
            _value = Vector2.zero;
            _magnitude = 0f;
            _pressed = false;
            _controlPath = null;
        }

        public TValue ReadValue<TValue>() where TValue : struct
        {
            // Unity reads the active control's own value type and throws on a mismatch; here a
            // Vector2 can be read from any action, and a float from a Value action gives its x.
            if (typeof(TValue) == typeof(Vector2)) return (TValue)(object)_value;
            if (typeof(TValue) == typeof(float)) return (TValue)(object)(_type == InputActionType.Button ? _magnitude : _value.x);
            throw new InvalidOperationException($"Cannot read value of type {typeof(TValue).Name} from this action");
        }

        public bool IsPressed() => _enabled && _pressed;
        public bool WasPressedThisFrame() => _enabled && _pressedFrame == Time.frameCount;
        public bool WasReleasedThisFrame() => _enabled && _releasedFrame == Time.frameCount;

        internal void Update()
        {
            Evaluate(out Vector2 value, out float magnitude, out string controlPath);
            Vector2 old = _value;
            bool wasActuated = _magnitude > 0f;
            bool wasPressed = _pressed;
            _value = value;
            _magnitude = magnitude;
            _pressed = magnitude >= PressPoint;
            // Another control pressed in the frame that released the one holding the action is a new press.
            bool press = _pressed && (!wasPressed
                || controlPath != _controlPath && InputState.Read(controlPath, InputState.LastFrame).magnitude < PressPoint);
            _controlPath = controlPath;
            if (press) _pressedFrame = Time.frameCount;
            if (!_pressed && wasPressed) _releasedFrame = Time.frameCount;

            // A button performs when it is pressed; a value each time it changes while actuated.
            bool perform = _type == InputActionType.Button ? press : magnitude > 0f && (!wasActuated || value != old);
            if (perform && performed != null)
            {
                CallbackContext context = new CallbackContext(new InputControl(InputState.DeviceOf(controlPath)));
                foreach (Action<CallbackContext> handler in performed.GetInvocationList())
                {
                    try { handler(context); }
                    catch (Exception e) { Debug.LogException(e); }
                }
            }
        }

        // The binding with the largest actuation drives the action, as Unity resolves conflicts.
        private void Evaluate(out Vector2 value, out float magnitude, out string controlPath)
        {
            value = Vector2.zero;
            magnitude = 0f;
            controlPath = null;
            foreach (Binding binding in _bindings)
            {
                Vector2 v = binding.Read(out string path);
                if (v.magnitude > magnitude)
                {
                    value = v;
                    magnitude = v.magnitude;
                    controlPath = path;
                }
            }
        }

        internal class Binding
        {
            public string Path;
            public string Composite;
            public List<(string part, string path)> Parts;

            public Vector2 Read(out string controlPath)
            {
                controlPath = Path;
                if (Parts == null) return InputState.Read(Path);
                float strongest = 0f;
                float Part(string name, ref string control)
                {
                    float best = 0f;
                    foreach ((string part, string path) in Parts)
                    {
                        if (part != name) continue;
                        float m = InputState.Read(path).magnitude;
                        best = Math.Max(best, m);
                        if (m > strongest)
                        {
                            strongest = m;
                            control = path;
                        }
                    }
                    return best;
                }
                if (Composite == "1daxis")
                {
                    return new Vector2(Part("positive", ref controlPath) - Part("negative", ref controlPath), 0f);
                }
                // Each part's value is kept as read (0.3 on right gives (0.3, 0)), and only a
                // vector longer than 1 is scaled down, unlike Unity's default DigitalNormalized
                // mode, which treats each part as on or off.
                Vector2 v = new Vector2(Part("right", ref controlPath) - Part("left", ref controlPath),
                    Part("up", ref controlPath) - Part("down", ref controlPath));
                // Digital 2D vectors are normalized, so a diagonal is not faster.
                return v.magnitude > 1f ? v / v.magnitude : v;
            }
        }

        public readonly struct CompositeSyntax
        {
            private readonly Binding _binding;

            internal CompositeSyntax(Binding binding) { _binding = binding; }

            public CompositeSyntax With(string name, string binding)
            {
                _binding.Parts.Add((name.ToLowerInvariant(), binding.ToLowerInvariant()));
                return this;
            }
        }

        /// <summary>
        /// Carries only the control; Unity's context also gives the action, the phase and
        /// ReadValue.
        /// </summary>
        public readonly struct CallbackContext
        {
            internal CallbackContext(InputControl control) { this.control = control; }

            public InputControl control { get; }
        }
    }
}
