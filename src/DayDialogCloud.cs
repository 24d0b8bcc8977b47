/*
 * Chooses how the cafe day opens. A fired player gets the fired dialog; otherwise the day's cloud
 * dialog data is loaded from the Cafe folder for the current week and day and shown if it names a
 * dialog, with the praise-and-scolding dialog as the fallback. The editor methods read and write
 * that data file directly, and Dismissal wires the dismissal screen's button to the dark screen
 * and the fired actions.
 */
using pelviria;
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class DayDialogCloudData
{
    public string dialogPath;
}

public class DayDialogCloud : MonoBehaviour, ISavable
{

    [SerializeField] private DialogLogic _dialogLogic;
    [SerializeField] private DialogBehaviour _dialogBehaviour;
    [SerializeField] private GameObject _dismissal;
    [SerializeField] private DialogNodeGraph _firedDialog;
    [SerializeField] private DarkScreenActions _firedDarkScreenActions;
    [SerializeField] private DialogCloud _dialogCloud;
    [SerializeField] private PraiseAndScolding _praiseAndScolding;
    public DayDialogCloudData dayDialogCloudData;

    public void EditorLoad(string path)
    {
        SaveSystem saveSystem = new SaveSystem();
        dayDialogCloudData = saveSystem.Load<DayDialogCloudData>(Path.Combine(path, "DayDialogCloudData"));
    }

    public void EditorSave(string path)
    {
        SaveSystem saveSystem = new SaveSystem();
        saveSystem.Save(dayDialogCloudData, Path.Combine(path, "DayDialogCloudData"));
    }
    public void Load()
    {
        DaySettings daySettings = new DaySettings();
        SaveSystem saveSystem = new SaveSystem();
        PlayerProgress playerProgress = new PlayerProgress();
        if (playerProgress.Data.fired)
        {
            _dialogLogic.StartDialog(_firedDialog);
            return;
        }

        dayDialogCloudData = saveSystem.Load<DayDialogCloudData>(Path.Combine(Application.streamingAssetsPath, $"Week {playerProgress.Data.week}", $"Day {playerProgress.Data.day}", "Cafe", "DayDialogCloudData"));
        // Null data or an empty dialogPath both fall back to praise and scolding.
        if (dayDialogCloudData != null && dayDialogCloudData.dialogPath != "")
        {
            _dialogCloud.LoadDayDialog(dayDialogCloudData);
        }
        else
        {
            _praiseAndScolding.StartDialog();
        }

    }

    public void Save()
    {
    }
    public void Dismissal()
    {
        _dismissal.GetComponent<ActionOnKey>().enabled = false;
        _dismissal.SetActive(true);
        // The button is reached by a fixed child-index path, so reordering the dismissal hierarchy
        // changes which object is found.
        var button = _dismissal.transform.GetChild(1).GetChild(0).GetChild(14).GetChild(0).GetComponent<Button>();
        var darkScreen = FindObjectOfType<DarkScreen>();
        // Old listeners are removed so that repeated calls do not stack; the dark screen is shown
        // first, and DoWhenShow then receives the fired actions, in the order added.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() => darkScreen.ShowDarkScreen(1));
        button.onClick.AddListener(()=>darkScreen.DoWhenShow(_firedDarkScreenActions));
    }
}
