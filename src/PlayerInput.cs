/*
 * Gathers input from the generated BikeInput actions into static storage that any code can query
 * by PlayerActions. Each frame, Update reads values into a boxed array indexed by the enum.
 * AllPlayerActionsType gives each slot's kind: float and Vector2 slots hold the value read, while
 * InputAction slots hold the action itself and keep their pressed-this-frame flag in
 * AllInputActionBool. A separate catch-all button action over keyboard, gamepad and mouse records
 * the kind of device last used in UseDeviceName. Awake builds everything before OnEnable enables
 * BikeInput and subscribes to that action.
 */
using HeneGames.DialogueSystem;
using System;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.DualShock;


/// <summary>
/// The member values are indices into AllPlayerActionsType, AllPlayerActions, AllInputAction and
/// AllInputActionBool, so the order here must match those arrays entry for entry.
/// </summary>
public enum PlayerActions
{
    CameraRigHorizontal,
    NewHorizontal,
    NewVertical,

    Walking,
    Talk,
    Interaction,

    Exit,
    Sprint,

    LookBack,

    TurnBack,

    OpenMenu,

    MousePosition,
    Scroll,
    Continue,

    AnswerSouth,
    AnswerNorth,
    AnswerWest,
    AnswerEast,

    CursorUp,
    CursorDown,
    CursorLeft,
    CursorRight,
}
public class PlayerInput : MonoBehaviour
{
    /// <summary>
    /// One entry per PlayerActions member, in enum order; the commented Move names sit at the
    /// NewHorizontal and NewVertical positions.
    /// </summary>
    public static Type[] AllPlayerActionsType = new Type[]
    {
        typeof(float), //CameraRigHorizontal
        typeof(float), //MoveHorizontal
        typeof(float), //MoveVertical

        typeof(Vector2), //Walking
        typeof(float), //Talk
        typeof(float), //Interaction

        typeof(float), //Exit
        typeof(float), //Sprint

        typeof(float), //LookBack

        typeof(InputAction), //TurnBack

        typeof(InputAction), //OpenMenu

        typeof(Vector2), //MousePosition
        typeof(float), //Scroll
        typeof(float), //Continue

        typeof(InputAction), //AnswerSouth
        typeof(InputAction), //AnswerNorth
        typeof(InputAction), //AnswerWest
        typeof(InputAction), //AnswerEast

        typeof(InputAction), //CursorUp
        typeof(InputAction), //CursorDown
        typeof(InputAction), //CursorLeft
        typeof(InputAction), //CursorRight
    };
    /// <summary>
    /// Boxed current values; each slot holds the type given at the same index of
    /// AllPlayerActionsType.
    /// </summary>
    private static object[] AllPlayerActions = new object[AllPlayerActionsType.Length];



    /// <summary>
    /// Has the same length and order as PlayerActions. Only the InputAction-typed slots hold
    /// BikeInput actions; the other slots hold new unbound actions that keep the indices aligned.
    /// </summary>
    public static InputAction[] AllInputAction;
    /// <summary>
    /// Pressed-this-frame flags, parallel to AllInputAction; CheckActivity returns these for
    /// InputAction slots.
    /// </summary>
    private static bool[] AllInputActionBool;



    /// <summary>
    /// Button action bound to a large set of keyboard, gamepad and mouse controls, used only to
    /// detect which device was used.
    /// </summary>
    private static InputAction _allButtons;



    /// <summary>
    /// Static, so the most recent instance's SettingPlayerInput replaces it for every caller.
    /// </summary>
    public static BikeInput BikeInput;

    /// <summary>
    /// Set to "PlayStation", "Xbox", "Mouse" or "Keyboard"; null until the first input arrives.
    /// </summary>
    public static string UseDeviceName;
    private static Vector3 _lastMousePosition;



    private void Awake()
    {
        SettingPlayerInput();
        CreateInputActions();
    }
    public void SettingPlayerInput()
    {
        BikeInput = new BikeInput();
        AllInputAction = new InputAction[]
        {
            new InputAction(),
            new InputAction(),
            new InputAction(),
            new InputAction(),
            new InputAction(),
            new InputAction(),
            new InputAction(),
            new InputAction(),
            new InputAction(),

            BikeInput.Main.TurnBack,

            BikeInput.Main.OpenMenu,

            new InputAction(),
            new InputAction(),
            new InputAction(),

            BikeInput.Main.AnswerSouth,
            BikeInput.Main.AnswerNorth,
            BikeInput.Main.AnswerWest,
            BikeInput.Main.AnswerEast,

            BikeInput.Main.CursorUp,
            BikeInput.Main.CursorDown,
            BikeInput.Main.CursorLeft,
            BikeInput.Main.CursorRight,
        };
        AllInputActionBool = new bool[AllInputAction.Length];
        // Activator.CreateInstance gives 0f for float slots and Vector2.zero for Vector2 slots.
        // InputAction slots get a new empty action, which the calls below replace before the first
        // Update reads them.
        for (int i = 0; i < AllPlayerActions.Length; i++)
        {
            AllPlayerActions[i] = Activator.CreateInstance(AllPlayerActionsType[i]);
        }

        Axes();
        Buttons();
        UI();
        AnswerButton();
        MarkCursor();
    }
    private void CreateInputActions()
    {
        string[] controlPaths = new string[]
        {
            "<Keyboard>/anyKey",
            
            "<Gamepad>/buttonSouth",
            "<Gamepad>/buttonNorth",
            "<Gamepad>/buttonEast",
            "<Gamepad>/buttonWest",
            "<Gamepad>/leftShoulder",
            "<Gamepad>/rightShoulder",
            "<Gamepad>/leftTrigger",
            "<Gamepad>/rightTrigger",
            "<Gamepad>/start",
            "<Gamepad>/select",
            "<Gamepad>/dpad",
            "<Gamepad>/leftStickPress",
            "<Gamepad>/rightStickPress",
            "<Gamepad>/leftStick/up",
            "<Gamepad>/leftStick/down",
            "<Gamepad>/leftStick/left",
            "<Gamepad>/leftStick/right",
            "<Gamepad>/rightStick/up",
            "<Gamepad>/rightStick/down",
            "<Gamepad>/rightStick/left",
            "<Gamepad>/rightStick/right",

            "<Mouse>/leftButton",
            "<Mouse>/rightButton",
            "<Mouse>/middleButton",
            "<Mouse>/backButton",
            "<Mouse>/forwardButton",
        };
        // A new PlayerInput (a scene reload) turns off the one made before it.
        _allButtons?.Disable();
        // As a Button action, it raises performed whenever any of its bindings is pressed.
        _allButtons = new InputAction(type: InputActionType.Button);
        foreach (string controlPath in controlPaths)
        {
            _allButtons.AddBinding(controlPath);
        }
        _allButtons.Enable();
    }

    /// <summary>
    /// BikeInput is static, so disabling it in OnDisable turns it off for every reader, not only
    /// this object.
    /// </summary>
    private void OnEnable()
    {
        BikeInput.Enable();
        Subscribe();
    }

    private void OnDisable()
    {
        BikeInput.Disable();
        Unsubscribe();
    }

    private void Subscribe()
    {
        _allButtons.performed += OnMovePerformed;
    }
    private void Unsubscribe()
    {
        _allButtons.performed -= OnMovePerformed;
    }

    /// <summary>
    /// While BikeInput is disabled, InputActionPressing sees its actions as not enabled and reports
    /// false for every InputAction slot.
    /// </summary>
    public static void BlockBikeInput(bool blocked)
    {
        if (blocked)
        {
            BikeInput.Disable();
        }
        else
        {
            BikeInput.Enable();
        }
    }
    /// <summary>
    /// Sends the same flag to ActionOnKey and UICursor, so all three input paths are blocked or
    /// unblocked together.
    /// </summary>
    public static void BlockInput(bool blocked)
    {
        BlockBikeInput(blocked);
        ActionOnKey.BlockInput(blocked);
        UICursor.BlockInput(blocked);
    }

    private void Update()
    {
        // The flags are refreshed before the values so that both reflect the same frame.
        InputActionPressing();

        Axes();
        Buttons();
        UI();
        AnswerButton();
        MarkCursor();

        // Moving the mouse also counts as mouse use. It is polled through the legacy Input manager
        // because moving the pointer does not fire the button action.
        if (Input.mousePosition != _lastMousePosition)
        {
            UseDeviceName = "Mouse";
        }
        _lastMousePosition = Input.mousePosition;
    }
    private void Axes()
    {
        //CameraRigHorizontal
        float targetX = BikeInput.Main.CameraRigHorizontal.ReadValue<float>();
        float valueX = (float)AllPlayerActions[(int)PlayerActions.CameraRigHorizontal];
        // When the input reverses sign, the smoothed value drops straight to 0 instead of easing
        // back through the old side.
        if (valueX * targetX < 0f)
        {
            valueX = 0f;
        }
        float value;
        // Rises at 2 per second and falls at 3 per second. Example: holding 1 goes from 0 to 1 in
        // 0.5 s, and releasing returns to 0 in about 0.33 s. Reversing from 0.6 to -1 first resets
        // to 0, then steps toward -1.
        if (targetX != 0f)
        {
            value = Mathf.MoveTowards(valueX, targetX, 2f * Time.deltaTime);
        }
        else
        {
            value = Mathf.MoveTowards(valueX, 0f, 3f * Time.deltaTime);
        }
        AllPlayerActions[(int)PlayerActions.CameraRigHorizontal] = value;

        //MoveVertical
        AllPlayerActions[(int)PlayerActions.NewVertical] = BikeInput.Main.MoveVertical.ReadValue<float>();
        //MoveHorizontal
        AllPlayerActions[(int)PlayerActions.NewHorizontal] = BikeInput.Main.MoveHorizontal.ReadValue<float>();

        //Walking
        AllPlayerActions[(int)PlayerActions.Walking] = BikeInput.Main.Walking.ReadValue<Vector2>();
    }
    private void Buttons()
    {
        //Talk
        AllPlayerActions[(int)PlayerActions.Talk] = BikeInput.Main.Talk.ReadValue<float>();
        //Interaction
        AllPlayerActions[(int)PlayerActions.Interaction] = BikeInput.Main.Interaction.ReadValue<float>();
        //Exit
        AllPlayerActions[(int)PlayerActions.Exit] = BikeInput.Main.Exit.ReadValue<float>();
        //Sprint
        AllPlayerActions[(int)PlayerActions.Sprint] = BikeInput.Main.Sprint.ReadValue<float>();
        //LookBack
        AllPlayerActions[(int)PlayerActions.LookBack] = BikeInput.Main.LookBack.ReadValue<float>();

        //TurnBack
        AllPlayerActions[(int)PlayerActions.TurnBack] = BikeInput.Main.TurnBack;

        //OpenMenu
        AllPlayerActions[(int)PlayerActions.OpenMenu] = BikeInput.Main.OpenMenu;
    }
    private void UI()
    {
        //MousePosition
        AllPlayerActions[(int)PlayerActions.MousePosition] = BikeInput.Main.MousePosition.ReadValue<Vector2>();
        //Scroll
        AllPlayerActions[(int)PlayerActions.Scroll] = BikeInput.Main.Scroll.ReadValue<float>();
        //Continue
        AllPlayerActions[(int)PlayerActions.Continue] = BikeInput.Main.Continue.ReadValue<float>();
    }
    private void AnswerButton()
    {
        //AnswerSouth
        AllPlayerActions[(int)PlayerActions.AnswerSouth] = BikeInput.Main.AnswerSouth;
        //AnswerNorth
        AllPlayerActions[(int)PlayerActions.AnswerNorth] = BikeInput.Main.AnswerNorth;
        //AnswerWest
        AllPlayerActions[(int)PlayerActions.AnswerWest] = BikeInput.Main.AnswerWest;
        //AnswerEast
        AllPlayerActions[(int)PlayerActions.AnswerEast] = BikeInput.Main.AnswerEast;
    }
    private void MarkCursor()
    {
        //CursorUp
        AllPlayerActions[(int)PlayerActions.CursorUp] = BikeInput.Main.CursorUp;
        //CursorDown
        AllPlayerActions[(int)PlayerActions.CursorDown] = BikeInput.Main.CursorDown;
        //CursorLeft
        AllPlayerActions[(int)PlayerActions.CursorLeft] = BikeInput.Main.CursorLeft;
        //CursorRight
        AllPlayerActions[(int)PlayerActions.CursorRight] = BikeInput.Main.CursorRight;
    }

    private void InputActionPressing()
    {
        // A flag is true only on the frame its action was pressed. Release frames, idle frames and
        // disabled actions all set it to false, so it marks an edge, not a held state.
        for (int i = 0; i < AllInputAction.Length; i++)
        {
            if (AllInputAction[i] != null && AllInputAction[i].enabled)
            {
                if (AllInputAction[i].WasPressedThisFrame())
                {
                    AllInputActionBool[i] = true;
                }
                else if (AllInputAction[i].WasReleasedThisFrame())
                {
                    AllInputActionBool[i] = false;
                }
                else
                {
                    AllInputActionBool[i] = false;
                }
            }
            else
            {
                AllInputActionBool[i] = false;
            }
        }
    }
    /// <summary>
    /// DualShock must be checked before the general gamepad case; every other gamepad is reported
    /// as Xbox, and any device that is neither gamepad nor mouse counts as Keyboard.
    /// </summary>
    private void OnMovePerformed(InputAction.CallbackContext context)
    {
        InputDevice inputDevice = context.control.device;

        if (inputDevice is Gamepad)
        {
            if (inputDevice is DualShockGamepad)
            {
                UseDeviceName = "PlayStation";
            }
            else
            {
                UseDeviceName = "Xbox";
            }
        }
        else if (inputDevice is Mouse)
        {
            UseDeviceName = "Mouse";
        }
        else
        {
            UseDeviceName = "Keyboard";
        }
    }



    /// <summary>
    /// A float is active when it is nonzero and a vector when it is not zero. An InputAction is
    /// active only on the frame it was pressed. Any other type returns false.
    /// </summary>
    public static bool CheckActivity(in PlayerActions playerAction)
    {
        Type type = AllPlayerActionsType[(int)playerAction];
        object obj = AllPlayerActions[(int)playerAction];

        if (type == typeof(float))
        {
            return (float)obj != 0;
        }
        else if (type == typeof(Vector2))
        {
            return (Vector2)obj != Vector2.zero;
        }
        else if (type == typeof(Vector3))
        {
            return (Vector3)obj != Vector3.zero;
        }
        else if (type == typeof(InputAction))
        {
            return AllInputActionBool[(int)playerAction];
        }

        return false;
    }
    /// <summary>
    /// The cast unboxes, so T must be the slot's exact type, for example
    /// GetValue&lt;float&gt;(PlayerActions.Sprint) or
    /// GetValue&lt;Vector2&gt;(PlayerActions.Walking). A mismatched T throws InvalidCastException.
    /// InputAction slots return the action.
    /// </summary>
    public static T GetValue<T>(PlayerActions playerAction)
    {
        return (T)AllPlayerActions[(int)playerAction];
    }
}
