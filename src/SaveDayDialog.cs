/*
 * DayDialog describes one scheduled dialog. SaveDayDialog edits a list of them in the inspector
 * and reads or writes it as a "DayDialogs" file in a given folder. That is the file name
 * DayDialogProgress loads from the week and day folders; the runtime Load and Save do nothing.
 */
using System.IO;
using UnityEngine;

[System.Serializable]
public class DayDialog
{
    public string characterName;
    /// <summary>
    /// Runtime flag set by CharacterDialogsController.DayDialog.
    /// </summary>
    [HideInInspector]
    public bool isPlayed;
    public DayInterval dayInterval;
    public string prefabPath;
}
public class SaveDayDialog : MonoBehaviour, ISavable
{
    [SerializeField]
    private DayDialog[] _dayDialogs;

    public void EditorLoad(string path)
    {
        SaveSystem saveSystem = new SaveSystem();
        _dayDialogs = saveSystem.Load<DayDialog[]>(Path.Combine(path, "DayDialogs"));
    }

    public void EditorSave(string path)
    {
        SaveSystem saveSystem = new SaveSystem();
        saveSystem.Save<DayDialog[]>(_dayDialogs, Path.Combine(path, "DayDialogs"));
    }

    public void Load()
    {
    }

    public void Save()
    {
    }
}
