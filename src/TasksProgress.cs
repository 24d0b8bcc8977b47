/*
 * Keeps one static TasksProgressData that every TasksProgress instance shares, loaded from the
 * persistent data folder, or created there, on the first construction. Each change goes through
 * GetOption, which grows the option list as needed, and then writes the whole data back to the
 * file. ClearGlobalData makes the next construction read the file again.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[System.Serializable]
public class TaskOptionProgress
{
    public bool covered;
    public int minDayInterval;
    public int maxDayInterval;
}

[System.Serializable]
public class TasksProgressData
{
    /// <summary>
    /// Indexed by task option; grows to the highest option touched.
    /// </summary>
    public List<TaskOptionProgress> options = new List<TaskOptionProgress>();
}

/// <summary>
/// Shared static progress of task options, persisted after each change.
/// </summary>
public class TasksProgress
{
    static private TasksProgressData _globalData;
    static private SaveSystem SaveSystem;
    static private string FilePath;

    public TasksProgressData Data { get; private set; }

    /// <summary>
    /// Each construction resets the static path and SaveSystem, but reads the file only while
    /// _globalData is null.
    /// </summary>
    public TasksProgress()
    {
        FilePath = Path.Combine(Application.persistentDataPath, "TasksProgressData");
        SaveSystem = new SaveSystem();

        if (_globalData == null)
        {
            if (!File.Exists(FilePath))
            {
                _globalData = new TasksProgressData();
                SaveSystem.Save(_globalData, FilePath);
            }
            else
            {
                _globalData = SaveSystem.Load<TasksProgressData>(FilePath);
            }
        }
        Data = _globalData;
    }

    static public void ClearGlobalData()
    {
        _globalData = null;
    }

    public void ChangeDayInterval(int option, int min, int max)
    {
        TaskOptionProgress progress = GetOption(option);
        progress.minDayInterval = min;
        progress.maxDayInterval = max;
        SaveSystem.Save(Data, FilePath);
    }

    public void CoverTask(int option)
    {
        GetOption(option).covered = true;
        SaveSystem.Save(Data, FilePath);
    }

    public void UncoverTask(int option)
    {
        GetOption(option).covered = false;
        SaveSystem.Save(Data, FilePath);
    }

    private TaskOptionProgress GetOption(int option)
    {
        // Pads the list with default entries. On an empty list, option 2 adds three entries,
        // indexes 0 to 2.
        while (_globalData.options.Count <= option)
        {
            _globalData.options.Add(new TaskOptionProgress());
        }
        Data = _globalData;
        return _globalData.options[option];
    }
}
