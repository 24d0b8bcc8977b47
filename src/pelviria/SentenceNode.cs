using UnityEngine;

namespace pelviria
{
    /// <summary>
    /// One line said by a character. A null ChildNode ends the dialogue after this line.
    /// </summary>
    public class SentenceNode : Node
    {
        [SerializeField] private string _characterName;
        [SerializeField] private string _sentence;
        // When set, leaving this sentence fires DialogLogic.DialogEventsList[_dialogEventIndex].
        [SerializeField] private bool _isExternalFunc;
        [SerializeField] private int _dialogEventIndex;

        public Node ChildNode;

        public string CharacterName => _characterName;
        public string Sentence => _sentence;
        public bool IsExternalFunc => _isExternalFunc;
        public int DialogEventIndex => _dialogEventIndex;

        public void SetExternalFunc(bool isExternalFunc)
        {
            _isExternalFunc = isExternalFunc;
        }

        public void SetDialogEventIndex(int dialogEventIndex)
        {
            _dialogEventIndex = dialogEventIndex;
        }
    }
}
