/*
 * Maps the four answer actions to TextMeshPro sprite tags for the input device in use. Update
 * polls PlayerInput.UseDeviceName and, only when it changes, republishes the static AnswerSprites
 * array as one of three fixed tables. PlatformSelection holds the device rule and is shared by
 * that swap and by ActionSelection, which picks among three Sprite assets the same way.
 */
using UnityEngine;

/// <summary>
/// Pairs one rich-text sprite tag with the answer action it labels.
/// </summary>
public class AnswerSprites
{
    public string sprite;
    public PlayerActions actions;
}

public class InputSprites : MonoBehaviour
{
    /// <summary>
    /// Null until an Update sees a non-null device name; after that it references one of the three
    /// tables below rather than a copy.
    /// </summary>
    public static AnswerSprites[] AnswerSprites;
    
    /// <summary>
    /// Each table keeps the order South, East, West, North, so an index means the same action on
    /// every device.
    /// </summary>
    private static AnswerSprites[] _answerKeyboard = new[]
    {
        new AnswerSprites()
        {
            sprite = "<sprite name=\"1\">", 
            actions = PlayerActions.AnswerSouth
        },
        new AnswerSprites()
        {
            sprite = "<sprite name=\"2\">", 
            actions = PlayerActions.AnswerEast
        },
        new AnswerSprites()
        {
            sprite = "<sprite name=\"3\">", 
            actions = PlayerActions.AnswerWest
        },
        new AnswerSprites()
        {
            sprite = "<sprite name=\"4\">", 
            actions = PlayerActions.AnswerNorth
        }
    };
    
    private static AnswerSprites[] _answerPS = new[]
    {
        new AnswerSprites()
        {
            sprite = "<sprite name=px>", 
            actions = PlayerActions.AnswerSouth
        },
        new AnswerSprites()
        {
            sprite = "<sprite name=po>", 
            actions = PlayerActions.AnswerEast
        },
        new AnswerSprites()
        {
            sprite = "<sprite name=ps>", 
            actions = PlayerActions.AnswerWest
        },
        new AnswerSprites()
        {
            sprite = "<sprite name=pt>", 
            actions = PlayerActions.AnswerNorth
        }
    };
    
    private static AnswerSprites[] _answerOther = new[]
    {
        new AnswerSprites()
        {
            sprite = "<sprite name=xa>", 
            actions = PlayerActions.AnswerSouth
        },
        new AnswerSprites()
        {
            sprite = "<sprite name=xb>", 
            actions = PlayerActions.AnswerEast
        },
        new AnswerSprites()
        {
            sprite = "<sprite name=xx>", 
            actions = PlayerActions.AnswerWest
        },
        new AnswerSprites()
        {
            sprite = "<sprite name=xy>", 
            actions = PlayerActions.AnswerNorth
        }
    };
    
    private string _lastUseDeviceName;
    
    private void Update()
    {
        if (PlayerInput.UseDeviceName != _lastUseDeviceName)
        {
            _lastUseDeviceName = PlayerInput.UseDeviceName;
            AnswerSprites = PlatformSelection(_answerKeyboard, _answerPS, _answerOther);
            
        }
    }

    public static Sprite ActionSelection(Sprite keyboardSprite, Sprite playstationSprite, Sprite otherGamepadSprite)
    {
        return PlatformSelection(keyboardSprite, playstationSprite, otherGamepadSprite);
    }

    /// <summary>
    /// Keyboard or Mouse picks the first argument, PlayStation the second, and any other name,
    /// including null, the third.
    /// </summary>
    private static T PlatformSelection<T>(T keyboard, T playstation, T otherGamepad)
    {
        if (PlayerInput.UseDeviceName == "Keyboard" || PlayerInput.UseDeviceName == "Mouse")
        {
            return keyboard;

        }
        else if (PlayerInput.UseDeviceName == "PlayStation")
        {
            return playstation;
        }
        else
        {
            return otherGamepad;
        }
    }
}
