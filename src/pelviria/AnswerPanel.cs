using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace pelviria
{
    /// <summary>
    /// Shows an answer node's answers as buttons. The panel's first child holds a header (child 0)
    /// and two columns (children 1 and 2); answer i goes to column i % 2, row i / 2.
    /// </summary>
    public class AnswerPanel : MonoBehaviour
    {
        [SerializeField] private Button _buttonPrefab;

        private readonly List<Button> _buttons = new List<Button>();

        /// <summary>
        /// Replaces the buttons of the last answers. The buttons stay after the panel is hidden, so
        /// the last answers can still be found by their place.
        /// </summary>
        public void ShowAnswers(List<string> answers, Action<int> onChoose)
        {
            gameObject.SetActive(true);
            foreach (Button button in _buttons)
            {
                if (button == null) continue;
                // Taken out of its column at once, so the new buttons get the right rows this frame.
                button.transform.SetParent(null);
                Destroy(button.gameObject);
            }
            _buttons.Clear();

            for (int i = 0; i < answers.Count; i++)
            {
                Button button = Instantiate(_buttonPrefab, transform.GetChild(0).GetChild(1 + i % 2));
                button.GetComponentInChildren<TextMeshProUGUI>().text = Label(i, answers[i]);
                int index = i;
                button.onClick.AddListener(() => onChoose(index));
                _buttons.Add(button);
            }
        }

        /// <summary>
        /// Forgets a button that the caller destroys itself.
        /// </summary>
        public void DeleteButton(Button button)
        {
            _buttons.Remove(button);
        }

        // The first answers have an answer action; its sprite goes in front of the title.
        private static string Label(int index, string title)
        {
            AnswerSprites[] sprites = InputSprites.AnswerSprites;
            return sprites != null && index < sprites.Length ? sprites[index].sprite + " " + title : title;
        }
    }
}
