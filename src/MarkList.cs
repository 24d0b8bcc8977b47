/*
 * Load resets the static AllMarks and AllOrders lists and fills AllOrders from the current week
 * and day's Marks file in StreamingAssets. When the saved week is 2 it stops after the reset,
 * leaving both lists empty.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class MarkList : MonoBehaviour, ISavable
{
    public static List<GameObject> AllMarks;
    public static List<OrderData> AllOrders;

    #region Save and Load MarkList File
    public void Save()
    {

    }

    public void Load()
    {
        AllMarks = new();
        AllOrders = new();

        SaveSystem saveSystem = new();
        PlayerProgress playerProgress = new();
        WeekSettings weekSettings = new();
        DaySettings daySettings = new();

        if (playerProgress.Data.week == 2)
            return;

        // Path shape is StreamingAssets/Week N/Day M/Main Map/Marks, with N and M from the week
        // and day settings.
        string path = Path.Combine(Application.streamingAssetsPath, $"Week {weekSettings.Data.Week}", $"Day {daySettings.Data.day}", "Main Map", "Marks");
        AllOrders = saveSystem.Load<List<OrderData>>(path);
    }
    #endregion

    #region Except files
    public void EditorSave(string path)
    {

    }

    public void EditorLoad(string path)
    {

    }
    #endregion
}
