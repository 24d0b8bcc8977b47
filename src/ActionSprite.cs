using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps a prompt image showing the key sprite of the device the player uses.
/// </summary>
public class ActionSprite : MonoBehaviour
{
    [SerializeField] private Image _image;
    [SerializeField] private Sprite _keyboardSprite;
    [SerializeField] private Sprite _playstationSprite;
    [SerializeField] private Sprite _otherGamepadSprite;

    /// <summary>
    /// The device the sprite was chosen for; null forces the next update.
    /// </summary>
    [HideInInspector] public string lastUseDeviceName;

    private void Awake()
    {
        if (_image == null)
        {
            _image = GetComponent<Image>();
        }
    }

    public void TuneActionSprite(Image image, Sprite keyboard, Sprite playstation, Sprite otherGamepad)
    {
        _image = image;
        _keyboardSprite = keyboard;
        _playstationSprite = playstation;
        _otherGamepadSprite = otherGamepad;
        UpdateSprite();
    }

    private void Update()
    {
        if (lastUseDeviceName == null || lastUseDeviceName != PlayerInput.UseDeviceName)
        {
            UpdateSprite();
        }
    }

    private void UpdateSprite()
    {
        lastUseDeviceName = PlayerInput.UseDeviceName;
        if (_image != null)
        {
            _image.sprite = InputSprites.ActionSelection(_keyboardSprite, _playstationSprite, _otherGamepadSprite);
        }
    }
}
