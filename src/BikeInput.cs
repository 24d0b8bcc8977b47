/*
 * Creates every input action in code, one InputAction per property, and registers each in one
 * list. Enable and Disable on BikeInput or MainActions therefore switch all 22 actions together,
 * and nothing listens until Enable is called. Axis properties combine a key pair as a 1D composite
 * with one stick axis, and Walking reads the left stick or a WASD 2D composite. Keys are shared
 * between actions, so one press can fire several: W is MoveVertical's positive key, Walking's Up
 * part and a CursorUp binding.
 */
using System.Collections.Generic;
using UnityEngine.InputSystem;

/// <summary>
/// The input actions of the map Main, laid out as Unity's generated wrapper presents them, with keyboard, mouse
/// and gamepad bindings.
/// </summary>
public class BikeInput
{
    /// <summary>
    /// The actions are built once, when BikeInput is constructed, and each BikeInput owns its own
    /// set.
    /// </summary>
    public MainActions Main { get; } = new MainActions();

    public void Enable() => Main.Enable();

    public void Disable() => Main.Disable();

    public class MainActions
    {
        /// <summary>
        /// Every action made through Add lands here, and this list is what Enable and Disable walk.
        /// </summary>
        private readonly List<InputAction> _actions = new List<InputAction>();

        public InputAction CameraRigHorizontal { get; }
        public InputAction MoveHorizontal { get; }
        public InputAction MoveVertical { get; }
        public InputAction Walking { get; }
        public InputAction Talk { get; }
        public InputAction Interaction { get; }
        public InputAction Exit { get; }
        public InputAction Sprint { get; }
        public InputAction LookBack { get; }
        public InputAction TurnBack { get; }
        public InputAction OpenMenu { get; }
        /// <summary>
        /// Look input: the mouse delta or the right stick.
        /// </summary>
        public InputAction MousePosition { get; }
        public InputAction Scroll { get; }
        public InputAction Continue { get; }
        public InputAction AnswerSouth { get; }
        public InputAction AnswerNorth { get; }
        public InputAction AnswerWest { get; }
        public InputAction AnswerEast { get; }
        public InputAction CursorUp { get; }
        public InputAction CursorDown { get; }
        public InputAction CursorLeft { get; }
        public InputAction CursorRight { get; }

        internal MainActions()
        {
            // CameraRigHorizontal and MoveHorizontal are separate actions with identical bindings,
            // so both read the same A/D keys and stick X.
            CameraRigHorizontal = Axis("<Keyboard>/a", "<Keyboard>/d", "<Gamepad>/leftStick/x");
            MoveHorizontal = Axis("<Keyboard>/a", "<Keyboard>/d", "<Gamepad>/leftStick/x");
            // S is the negative key and W the positive one, so W alone gives +1 and S alone gives
            // -1.
            MoveVertical = Axis("<Keyboard>/s", "<Keyboard>/w", "<Gamepad>/leftStick/y");

            // The stick binding comes first, and the WASD composite is added to the same Value
            // action afterwards.
            Walking = Add(InputActionType.Value, "<Gamepad>/leftStick");
            Walking.AddCompositeBinding("2DVector")
                .With("Up", "<Keyboard>/w").With("Down", "<Keyboard>/s")
                .With("Left", "<Keyboard>/a").With("Right", "<Keyboard>/d");

            // Talk and Interaction both answer to E and the south button. The south button also
            // drives Continue and AnswerSouth.
            Talk = Add(InputActionType.Button, "<Keyboard>/e", "<Gamepad>/buttonSouth");
            Interaction = Add(InputActionType.Button, "<Keyboard>/e", "<Gamepad>/buttonSouth");
            Exit = Add(InputActionType.Button, "<Keyboard>/q", "<Gamepad>/buttonEast");
            Sprint = Add(InputActionType.Button, "<Keyboard>/leftShift", "<Gamepad>/leftStickPress");
            LookBack = Add(InputActionType.Button, "<Keyboard>/c", "<Gamepad>/rightStickPress");
            TurnBack = Add(InputActionType.Button, "<Keyboard>/space", "<Gamepad>/buttonNorth");
            OpenMenu = Add(InputActionType.Button, "<Keyboard>/escape", "<Gamepad>/start");

            // Mouse delta and right stick feed one action, though the delta is pixel movement per
            // frame and the stick stays within -1 to 1 per axis.
            MousePosition = Add(InputActionType.Value, "<Mouse>/delta", "<Gamepad>/rightStick");
            Scroll = Add(InputActionType.Value, "<Mouse>/scroll/y");
            // On a gamepad the triggers form the scroll axis: the left trigger is negative and the
            // right trigger positive.
            Scroll.AddCompositeBinding("1DAxis").With("Negative", "<Gamepad>/leftTrigger").With("Positive", "<Gamepad>/rightTrigger");
            Continue = Add(InputActionType.Button, "<Keyboard>/enter", "<Gamepad>/buttonSouth");

            // The keyboard numbers follow the answer sprites: 1 south, 2 east, 3 west, 4 north.
            AnswerSouth = Add(InputActionType.Button, "<Keyboard>/1", "<Gamepad>/buttonSouth");
            AnswerNorth = Add(InputActionType.Button, "<Keyboard>/4", "<Gamepad>/buttonNorth");
            AnswerWest = Add(InputActionType.Button, "<Keyboard>/3", "<Gamepad>/buttonWest");
            AnswerEast = Add(InputActionType.Button, "<Keyboard>/2", "<Gamepad>/buttonEast");

            // Each cursor direction answers to an arrow key, a WASD key, the d-pad and the left
            // stick pushed that way.
            CursorUp = Add(InputActionType.Button, "<Keyboard>/upArrow", "<Keyboard>/w", "<Gamepad>/dpad/up", "<Gamepad>/leftStick/up");
            CursorDown = Add(InputActionType.Button, "<Keyboard>/downArrow", "<Keyboard>/s", "<Gamepad>/dpad/down", "<Gamepad>/leftStick/down");
            CursorLeft = Add(InputActionType.Button, "<Keyboard>/leftArrow", "<Keyboard>/a", "<Gamepad>/dpad/left", "<Gamepad>/leftStick/left");
            CursorRight = Add(InputActionType.Button, "<Keyboard>/rightArrow", "<Keyboard>/d", "<Gamepad>/dpad/right", "<Gamepad>/leftStick/right");
        }

        public void Enable() => _actions.ForEach(action => action.Enable());

        public void Disable() => _actions.ForEach(action => action.Disable());

        private InputAction Add(InputActionType type, params string[] bindingPaths)
        {
            InputAction action = new InputAction(type: type);
            foreach (string path in bindingPaths)
            {
                action.AddBinding(path);
            }
            _actions.Add(action);
            return action;
        }

        /// <summary>
        /// A value from -1 to 1: two keys as a 1D axis, plus one stick axis.
        /// </summary>
        private InputAction Axis(string negativeKey, string positiveKey, string stickAxis)
        {
            InputAction action = Add(InputActionType.Value, stickAxis);
            // With only Negative held the composite gives -1, with only Positive it gives +1, and
            // with both held it gives 0.
            action.AddCompositeBinding("1DAxis").With("Negative", negativeKey).With("Positive", positiveKey);
            return action;
        }
    }
}
