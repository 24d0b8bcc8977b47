/*
 * Builds and removes prompt buttons under this transform. CreateButton instantiates the prefab,
 * writes the label, hands the three device sprites to the ActionSprite on the prefab's first
 * child, optionally adds a press or hold animation to that child, and last configures the prefab's
 * ActionOnKey with bindings, timing and click events.
 */
using TMPro;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class InteractiveMenu : MonoBehaviour
{
    [SerializeField] private GameObject _buttonTextPrefab;
    
    public void CreateButton(ButtonActions buttonAction)
    {
        GameObject buttonText = Instantiate(_buttonTextPrefab, this.transform);
        buttonText.GetComponent<TextMeshProUGUI>().text = buttonAction.actionText;
        
        ActionSprite actionSprite = buttonText.transform.GetChild(0).GetComponent<ActionSprite>();
        actionSprite.TuneActionSprite(actionSprite.GetComponent<Image>(),
            buttonAction.keyboardSprite,
            buttonAction.playstationSprite,
            buttonAction.otherGamepadSprite);
        
        ActionOnKey actionOnKey = buttonText.GetComponent<ActionOnKey>();
        
        if (buttonAction.isActionOnKeyAnimation)
        {
            // Only Press and Hold add an animation; any other KeyAction leaves the sprite without
            // one.
            switch (buttonAction.keyAction)
            {
                case KeyAction.Press:
                    actionSprite.AddComponent<PressAnimation>().TuneForAnimation(actionOnKey, actionSprite.GetComponent<Image>(), buttonAction.actionImageScale);
                    break;
                case KeyAction.Hold:
                    actionSprite.AddComponent<HoldAnimation>().TuneForAnimation(actionOnKey, actionSprite.GetComponent<Image>(), buttonAction.actionImageScale);
                    break;
            }
        }
        
        actionOnKey.TuneActionOnKey(buttonAction._bindingPaths, buttonAction.keyAction, buttonAction.holdSeconds, buttonAction.playButtonSound, actionSprite.gameObject, buttonAction.clickActions);
    }
    
    public void ClearAllButtons()
    {
        // Destroy takes effect at the end of the frame, so childCount and the indices stay fixed
        // while this loop runs.
        for (int i = 0; i < transform.childCount; i++)
        {
            Destroy(transform.GetChild(i).gameObject);
        }
    }
}
