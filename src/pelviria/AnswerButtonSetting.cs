/*
 * Serializable data for an answer button: input binding paths, a sprite per device family, and a
 * sound flag.
 */
using System.Collections.Generic;
using UnityEngine;

namespace pelviria
{
    [System.Serializable]
    public class AnswerButtonSetting
    {
        public List<string> bindingPaths;
        public Sprite keyboardSprite;
        public Sprite playstationSprite;
        public Sprite otherGamepadSprite;
        public bool playButtonSound = true;
    }
}
