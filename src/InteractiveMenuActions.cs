/*
 * Turns a player trigger zone into on-screen prompts. ButtonActions is a serialized per-button
 * config; on entry by an object tagged Player each entry builds its button on its own
 * InteractiveMenu and fires actOnEnter, and on exit each entry clears its whole menu and fires
 * actOnExit. The inside flag lets RestartInteractiveMenu rebuild the buttons only while the player
 * is present.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class ButtonActions
{
    public InteractiveMenu interactiveMenu;
    /// <summary>
    /// Input System control paths, here the keyboard E key and the gamepad south button.
    /// </summary>
    public List<string> _bindingPaths = new List<string>{"<Keyboard>/e", "<Gamepad>/buttonSouth"};
    public KeyAction keyAction;
    public float holdSeconds;
    public bool playButtonSound = true;
    public bool isActionOnKeyAnimation = true;
    public Vector3 actionImageScale = new Vector3(0.8f, 0.8f, 0.8f);
    public string actionText = "Поговорить";
    
    public Sprite keyboardSprite;
    public Sprite playstationSprite;
    public Sprite otherGamepadSprite;
    
    [HideInInspector]public string keyboardSpriteName;
    [HideInInspector]public string playstationSpriteName;
    [HideInInspector]public string otherGamepadSpriteName;
    
    public UnityEvent actOnEnter;
    public UnityEvent clickActions;
    public UnityEvent actOnExit;
}

public class InteractiveMenuActions : MonoBehaviour
{
    public ButtonActions[] ButtonActions;
    private bool _playerInTrigger;
    
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            _playerInTrigger = true;
            
            foreach (ButtonActions buttonAction in ButtonActions)
            {
                buttonAction.interactiveMenu.CreateButton(buttonAction);
                buttonAction.actOnEnter.Invoke();
            }
        }
    }
    
    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            _playerInTrigger = false;

            foreach (ButtonActions buttonAction in ButtonActions)
            {
                // Clears every child of that menu, including buttons created for other entries
                // sharing it.
                buttonAction.interactiveMenu.ClearAllButtons();
                buttonAction.actOnExit.Invoke();
            }
        }
    }

    public void RestartInteractiveMenu()
    {
        if (_playerInTrigger)
        {
            // Existing buttons are not removed here, so calling this while the menu still holds
            // buttons adds a second set.
            foreach (ButtonActions buttonAction in ButtonActions)
            {
                buttonAction.interactiveMenu.CreateButton(buttonAction);
                buttonAction.actOnEnter.Invoke();
            }
        }
    }

    /// <summary>
    /// Unity calls Reset when the component is added or reset in the editor; it seeds one entry
    /// bound to the first InteractiveMenu found.
    /// </summary>
    private void Reset()
    {
        ButtonActions = new ButtonActions[]
        {
            new ButtonActions
            {
                interactiveMenu = FindObjectOfType<InteractiveMenu>(),
                _bindingPaths = new List<string>{"<Keyboard>/e", "<Gamepad>/buttonSouth"}, 
                playButtonSound = true,
                isActionOnKeyAnimation = true,
                actionImageScale = new Vector3(0.8f, 0.8f, 0.8f),
                actionText = "Поговорить"}
        };
    }
}
