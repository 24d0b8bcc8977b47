using System.Collections;
using System.Collections.Generic;
using FMODUnity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;

/// <summary>
/// The key of one prompt: listens on its bindings and runs clickActions on a press, or after a hold of
/// HoldSeconds. An IActionOnKeyAnimation on the sprite object plays first and runs the actions when it ends.
/// </summary>
public class ActionOnKey : MonoBehaviour
{
    [SerializeField] private List<string> _bindingPaths = new List<string>();
    [SerializeField] private KeyAction _keyAction;
    [SerializeField] private float _holdSeconds;
    [SerializeField] private bool _playButtonSound = true;
    [SerializeField] private GameObject _actionSpriteObject;
    [SerializeField] private UnityEvent _clickActions;

    private static bool _blocked;

    private InputAction _inputAction;
    private Coroutine _holdCoroutine;

    public float HoldSeconds => _holdSeconds;

    /// <summary>
    /// True while the key is held and the prompt is listening.
    /// </summary>
    public bool IsHolding => !_blocked && isActiveAndEnabled && _inputAction != null && _inputAction.IsPressed();

    /// <summary>
    /// Stops every prompt from reacting to its key until called with false.
    /// </summary>
    public static void BlockInput(bool blocked)
    {
        _blocked = blocked;
    }

    public void TuneActionOnKey(List<string> bindingPaths, KeyAction keyAction, float holdSeconds, bool playButtonSound,
        GameObject actionSpriteObject, UnityEvent clickActions)
    {
        _bindingPaths = new List<string>(bindingPaths);
        _keyAction = keyAction;
        _holdSeconds = holdSeconds;
        _playButtonSound = playButtonSound;
        _actionSpriteObject = actionSpriteObject;
        _clickActions = clickActions;

        if (isActiveAndEnabled)
        {
            CreateInputAction();
        }
    }

    private void OnEnable()
    {
        CreateInputAction();
    }

    private void OnDisable()
    {
        _inputAction?.Disable();
    }

    private void CreateInputAction()
    {
        _inputAction?.Disable();
        _inputAction = new InputAction(type: InputActionType.Button);
        foreach (string path in _bindingPaths)
        {
            _inputAction.AddBinding(path);
        }
        _inputAction.Enable();
    }

    private void Update()
    {
        if (_blocked || _inputAction == null || !_inputAction.WasPressedThisFrame())
        {
            return;
        }

        if (_playButtonSound)
        {
            RuntimeManager.PlayOneShot("event:/UI/Button");
        }

        IActionOnKeyAnimation animation = _actionSpriteObject != null ? _actionSpriteObject.GetComponent<IActionOnKeyAnimation>() : null;
        if (animation != null)
        {
            animation.Animate(RunActions);
        }
        else if (_keyAction == KeyAction.Hold)
        {
            if (_holdCoroutine != null)
            {
                StopCoroutine(_holdCoroutine);
            }
            _holdCoroutine = StartCoroutine(HoldCoroutine());
        }
        else
        {
            RunActions();
        }
    }

    /// <summary>
    /// Without an animation a hold counts the seconds itself; releasing early cancels it.
    /// </summary>
    private IEnumerator HoldCoroutine()
    {
        float elapsedTime = 0f;
        while (elapsedTime < _holdSeconds)
        {
            if (!IsHolding)
            {
                _holdCoroutine = null;
                yield break;
            }
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        _holdCoroutine = null;
        RunActions();
    }

    private void RunActions()
    {
        _clickActions?.Invoke();
    }
}
