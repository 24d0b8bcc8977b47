using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace pelviria
{
    /// <summary>
    /// Runs a DialogNodeGraph: shows its sentences and answers and moves on by the player's input.
    /// </summary>
    public class DialogBehaviour : MonoBehaviour
    {
        // Bound function that runs when a dialogue runs out of nodes.
        private const string EndDialogFunction = "End dialog";

        [SerializeField] private GameObject _sentencePanel;
        [SerializeField] private TextMeshProUGUI _characterNameText;
        [SerializeField] private TextMeshProUGUI _sentenceText;
        [SerializeField] private AnswerPanel _answerPanel;

        private readonly Dictionary<string, Action> _externalFunctions = new Dictionary<string, Action>();
        private Node _currentNode;
        private bool _continueHeld;
        // Changes on every start and stop, so a sentence event that starts another dialogue ends this one.
        private int _runVersion;

        public void BindExternalFunction(string name, Action function)
        {
            _externalFunctions[name] = function;
        }

        public void StartDialog(DialogNodeGraph dialogGraph)
        {
            _runVersion++;
            ShowNode(dialogGraph.NodesList.Count > 0 ? dialogGraph.NodesList[0] : null);
        }

        /// <summary>
        /// Ends the dialogue at once, without the "End dialog" function.
        /// </summary>
        public void StopDialog()
        {
            _runVersion++;
            _currentNode = null;
            HidePanels();
        }

        private void Update()
        {
            // Input comes from PlayerInput, which must have woken up.
            if (_currentNode == null || PlayerInput.BikeInput == null) return;

            // Continue holds a value, so a press is the frame it turns on.
            bool continueHeld = PlayerInput.CheckActivity(PlayerActions.Continue);
            bool continuePressed = continueHeld && !_continueHeld;
            _continueHeld = continueHeld;

            if (_currentNode is SentenceNode sentenceNode)
            {
                if (continuePressed) LeaveSentence(sentenceNode);
            }
            else if (_currentNode is AnswerNode answerNode && InputSprites.AnswerSprites != null)
            {
                // Answer i is picked by the action of InputSprites.AnswerSprites[i] (pressed this frame).
                int count = Math.Min(answerNode.Answers.Count, InputSprites.AnswerSprites.Length);
                for (int i = 0; i < count; i++)
                {
                    if (PlayerInput.CheckActivity(InputSprites.AnswerSprites[i].actions))
                    {
                        ChooseAnswer(answerNode, i);
                        return;
                    }
                }
            }
        }

        private void LeaveSentence(SentenceNode sentenceNode)
        {
            if (sentenceNode.IsExternalFunc)
            {
                int runVersion = _runVersion;
                FindDialogLogic().DialogEventsList[sentenceNode.DialogEventIndex].InvokeEvents();
                // The event started or stopped a dialogue: that one goes on instead of this one.
                if (runVersion != _runVersion) return;
            }
            ShowNode(sentenceNode.ChildNode);
        }

        private void ChooseAnswer(AnswerNode answerNode, int index)
        {
            // Buttons of answers that are no longer shown do nothing.
            if (_currentNode != answerNode) return;
            ShowNode(index < answerNode.ChildSentenceNodes.Count ? answerNode.ChildSentenceNodes[index] : null);
        }

        private void ShowNode(Node node)
        {
            _currentNode = node;
            // A Continue already held (the press that got here) must be let go before it counts again.
            _continueHeld = PlayerInput.BikeInput != null && PlayerInput.CheckActivity(PlayerActions.Continue);

            if (node is SentenceNode sentenceNode)
            {
                _answerPanel.gameObject.SetActive(false);
                _sentencePanel.SetActive(true);
                _characterNameText.text = sentenceNode.CharacterName;
                _sentenceText.text = sentenceNode.Sentence;
            }
            else if (node is AnswerNode answerNode && answerNode.Answers.Count > 0)
            {
                _sentencePanel.SetActive(false);
                _answerPanel.ShowAnswers(answerNode.Answers, i => ChooseAnswer(answerNode, i));
            }
            else
            {
                EndDialog();
            }
        }

        // The dialogue ran out of nodes.
        private void EndDialog()
        {
            _currentNode = null;
            HidePanels();
            if (_externalFunctions.TryGetValue(EndDialogFunction, out Action endDialog)) endDialog();
        }

        private void HidePanels()
        {
            _sentencePanel.SetActive(false);
            _answerPanel.gameObject.SetActive(false);
        }

        // The DialogLogic that wraps this behaviour holds the events that sentences fire by index.
        private DialogLogic FindDialogLogic()
        {
            foreach (DialogLogic dialogLogic in FindObjectsByType<DialogLogic>(FindObjectsSortMode.None))
            {
                if (dialogLogic._dialogBehaviour == this) return dialogLogic;
            }
            return null;
        }
    }
}
