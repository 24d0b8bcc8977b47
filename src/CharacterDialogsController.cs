/*
 * Builds and runs one character's conversation menu. StartLogic loads the character's main graph
 * and empties its first node, an AnswerNode. It then refills that node with a title and the first
 * SentenceNode of each question graph that fits the current day interval. Saved questions and day
 * questions also get a DialogEvents component. Its index goes on their last sentence, which is
 * linked back to the menu, so finishing the question runs DeleteQuestion. StartDialog chooses the
 * familiar, day or question dialog, and the same event mechanism hands FamiliarDialog on to
 * DayDialog and DayDialog on to QuestionsDialog. The public entry points read
 * _characterProgressData, which is set in StartLogic before its first await, so Start must have
 * run first.
 */
using System.Collections.Generic;
using pelviria;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine;
using UnityEngine.Events;

public class CharacterDialogsController : MonoBehaviour
{
    /// <summary>
    /// Receives every DialogEvents built here; the sentence nodes store their positions in its
    /// DialogEventsList.
    /// </summary>
    public DialogLogic dialogLogic;
    public string characterName;

    /// <summary>
    /// Set only in QuestionsDialog; DeleteQuestion restarts whatever graph it holds.
    /// </summary>
    DialogNodeGraph _mainDialog;
    CharacterProgressData _characterProgressData;
    /// <summary>
    /// Taken from DayDialogProgress.DayDialogData at start-up; null when no day dialog list was
    /// loaded.
    /// </summary>
    DayDialog[] _dayDialogs;

    void Start()
    {
        StartLogic();
    }
    async void StartLogic()
    {
        new SaveSystem();
        new PlayerProgress();
        DaySettings daySettings = new DaySettings();
        CharacterProgress characterProgress = new CharacterProgress();
        // Constructed only for its effect: it refreshes the static DayDialogData when the day
        // changed or no saved copy exists.
        new DayDialogProgress();
        _dayDialogs = DayDialogProgress.DayDialogData;

        _characterProgressData = characterProgress.GetCharacterProgressData(characterName);
        AsyncOperationHandle<DialogNodeGraph> task = Addressables.LoadAssetAsync<DialogNodeGraph>(_characterProgressData.mainDialogPath);
        await task.Task;

        // The menu is the graph's first node. Both lists are cleared together and every later step
        // adds to both, so Answers and ChildSentenceNodes stay index-aligned.
        AnswerNode answerNode = (AnswerNode)task.Result.NodesList[0];
        answerNode.Answers.Clear();
        answerNode.ChildSentenceNodes.Clear();

        foreach (var item in _characterProgressData.staticQuestionPaths)
        {
            // Static questions only need the right day interval. They get no event, so choosing
            // one never removes it from the menu.
            if (item.dayInterval == DayInterval.both || item.dayInterval == daySettings.Data.currentDayInterval)
            {
                answerNode.Answers.Add(item.title);
                AsyncOperationHandle<DialogNodeGraph> questionHandle = Addressables.LoadAssetAsync<DialogNodeGraph>(item.prefabPath);
                await questionHandle.Task;
                answerNode.ChildSentenceNodes.Add((SentenceNode)questionHandle.Result.NodesList[0]);
            }
        }

        foreach (var item in _characterProgressData.savedQuestions)
        {
            answerNode.Answers.Add(item.title);
            AsyncOperationHandle<DialogNodeGraph> questionHandle = Addressables.LoadAssetAsync<DialogNodeGraph>(item.prefabPath);
            await questionHandle.Task;
            List<Node> nodeList = questionHandle.Result.NodesList;
            // Each question gets its own DialogEvents on this object. Appending never shifts
            // earlier entries, so indices already stored on other sentence nodes stay valid.
            DialogEvents dialogEvents = gameObject.AddComponent<DialogEvents>();
            dialogEvents._events = new UnityEvent();
            // The foreach variable is fresh in each pass, so every listener deletes its own
            // question, menu entry and first sentence.
            dialogEvents._events.AddListener(delegate { DeleteQuestion(item, answerNode, (SentenceNode)nodeList[0]); });
            dialogLogic.DialogEventsList.Add(dialogEvents);
            // The question graph's last node ends the question: it fires the event just added and
            // then leads back to the menu.
            SentenceNode sentenceNode = (SentenceNode)nodeList[nodeList.Count - 1];
            sentenceNode.SetExternalFunc(true);
            sentenceNode.SetDialogEventIndex(dialogLogic.DialogEventsList.Count - 1);
            sentenceNode.ChildNode = answerNode;
            answerNode.ChildSentenceNodes.Add((SentenceNode)questionHandle.Result.NodesList[0]);
        }

        // Only dayQuestions may be null; when it is, the menu keeps just the static and saved
        // questions.
        if (_characterProgressData.dayQuestions == null) return;

        foreach (var item in _characterProgressData.dayQuestions)
        {
            // Day questions already chosen were flagged by DeleteQuestion and stay out of later
            // menus.
            if (item.isWasSelected) continue;
            if (item.dayInterval == DayInterval.both || item.dayInterval == daySettings.Data.currentDayInterval)
            {
                AsyncOperationHandle<DialogNodeGraph> dialogTask = Addressables.LoadAssetAsync<DialogNodeGraph>(_characterProgressData.mainDialogPath);
                await dialogTask.Task;

                answerNode.Answers.Add(item.title);
                AsyncOperationHandle<DialogNodeGraph> questionHandle = Addressables.LoadAssetAsync<DialogNodeGraph>(item.prefabPath);
                await questionHandle.Task;
                List<Node> nodeList = questionHandle.Result.NodesList;
                DialogEvents dialogEvents = gameObject.AddComponent<DialogEvents>();
                dialogEvents._events = new UnityEvent();
                dialogEvents._events.AddListener(delegate { DeleteQuestion(item, answerNode, (SentenceNode)nodeList[0]); });
                dialogLogic.DialogEventsList.Add(dialogEvents);
                SentenceNode sentenceNode = (SentenceNode)nodeList[nodeList.Count - 1];
                sentenceNode.SetExternalFunc(true);
                sentenceNode.SetDialogEventIndex(dialogLogic.DialogEventsList.Count - 1);
                sentenceNode.ChildNode = answerNode;
                answerNode.ChildSentenceNodes.Add((SentenceNode)nodeList[0]);
            }
        }
    }
    public void StartDialog()
    {
        // Precedence: the familiar dialog comes first, then the day dialog when a day list exists,
        // otherwise the question menu.
        if (_characterProgressData.isFamiliar == false)
        {
            FamiliarDialog();
        }
        else if (_dayDialogs != null)
        {
            DayDialog();
        }
        else
        {
            QuestionsDialog();
        }
    }
    public async void FamiliarDialog()
    {
        // With an empty familiar path the character is not marked familiar and control goes
        // straight to the day dialog.
        if (_characterProgressData.familiarDialogPath != "")
        {
            AsyncOperationHandle<DialogNodeGraph> task = Addressables.LoadAssetAsync<DialogNodeGraph>(_characterProgressData.familiarDialogPath);
            await task.Task;

            DialogEvents dialogEvents = gameObject.AddComponent<DialogEvents>();
            dialogEvents._events = new UnityEvent();
            // Ending the familiar dialog runs DayDialog, so a first meeting flows into the day's
            // dialog and from there into the menu.
            dialogEvents._events.AddListener(DayDialog);
            dialogLogic.DialogEventsList.Add(dialogEvents);

            SentenceNode sentenceNode = (SentenceNode)task.Result.NodesList[task.Result.NodesList.Count - 1];
            sentenceNode.SetExternalFunc(true);
            sentenceNode.SetDialogEventIndex(dialogLogic.DialogEventsList.Count - 1);

            dialogLogic.StartDialog(task.Result);
            // Familiarity is set and saved as soon as the dialog starts, not when it ends.
            _characterProgressData.isFamiliar = true;

            CharacterProgress characterProgress = new CharacterProgress();
            characterProgress.SetCharacterProgressData(_characterProgressData);
        }
        else
        {
            DayDialog();
        }
    }
    public async void DayDialog()
    {
        DaySettings daySettings = new DaySettings();

        if (_dayDialogs != null)
        {
            foreach (DayDialog dayDialog in _dayDialogs)
            {
                // Plays the first entry for this character that fits the interval and has not been
                // played. The return stops the search, so one call plays at most one day dialog.
                if (dayDialog.dayInterval == DayInterval.both || dayDialog.dayInterval == daySettings.Data.currentDayInterval)
                {
                    if (dayDialog.isPlayed == false && dayDialog.characterName == _characterProgressData.characterName)
                    {
                        AsyncOperationHandle<DialogNodeGraph> task = Addressables.LoadAssetAsync<DialogNodeGraph>(dayDialog.prefabPath);
                        await task.Task;

                        DialogEvents dialogEvents = gameObject.AddComponent<DialogEvents>();
                        dialogEvents._events = new UnityEvent();
                        dialogEvents._events.AddListener(QuestionsDialog);
                        dialogLogic.DialogEventsList.Add(dialogEvents);

                        SentenceNode sentenceNode = (SentenceNode)task.Result.NodesList[task.Result.NodesList.Count - 1];

                        sentenceNode.SetExternalFunc(true);
                        sentenceNode.SetDialogEventIndex(dialogLogic.DialogEventsList.Count - 1);

                        dialogLogic.StartDialog(task.Result);

                        // DayDialog is a class, so this flags the shared array element. Pointing
                        // the static field at this array lets a later DayDialogProgress on the
                        // same day, which keeps DayDialogData, see the entry as played.
                        dayDialog.isPlayed = true;
                        DayDialogProgress.DayDialogData = _dayDialogs;

                        return;
                    }
                }
            }

            // No unplayed matching entry was found, so the menu is shown instead.
            QuestionsDialog();
        }
        else
        {
            QuestionsDialog();
        }
    }
    public async void QuestionsDialog()
    {
        AsyncOperationHandle<DialogNodeGraph> task = Addressables.LoadAssetAsync<DialogNodeGraph>(_characterProgressData.mainDialogPath);
        await task.Task;
        _mainDialog = task.Result;
        dialogLogic.StartDialog(task.Result);
        // StartLogic's handle keeps the main graph loaded, so this load is given back at once.
        Addressables.Release(task);
    }
    public void DeleteQuestion(Question question, AnswerNode answerNode, SentenceNode sentenceNode)
    {
        // Open-action questions leave the saved list. The others stay listed but are flagged, so
        // StartLogic's day loop skips them.
        if (question.isOpenAction)
        {
            _characterProgressData.RemoveSavedQuestion(question);
        }
        else
        {
            question.isWasSelected = true;
        }

        CharacterProgress characterProgress = new CharacterProgress();
        characterProgress.SetCharacterProgressData(_characterProgressData);

        // Buttons sit in two columns under the panel's first child. Even answer indices are in its
        // second child and odd ones in its third, at row i / 2. For example, i = 3 is odd, so row
        // 1 of the third child is removed.
        int i = answerNode.Answers.IndexOf(question.title);

        if (i % 2 == 0)
        {
            Transform deleteTransform = dialogLogic.AnswerPanel.gameObject.transform.GetChild(0).GetChild(1).GetChild(i / 2);
            dialogLogic.AnswerPanel.DeleteButton(deleteTransform.GetComponent<UnityEngine.UI.Button>());
            Destroy(deleteTransform.gameObject);
        }
        else
        {
            Transform deleteTransform = dialogLogic.AnswerPanel.gameObject.transform.GetChild(0).GetChild(2).GetChild(i / 2);
            dialogLogic.AnswerPanel.DeleteButton(deleteTransform.GetComponent<UnityEngine.UI.Button>());
            Destroy(deleteTransform.gameObject);
        }

        // Removing both entries keeps the menu lists aligned, and restarting the main graph shows
        // the menu without this question.
        answerNode.Answers.Remove(question.title);
        answerNode.ChildSentenceNodes.Remove(sentenceNode);

        dialogLogic.StartDialog(_mainDialog);
    }
}
