/*
 * Loads the current day's dialog list into the static DayDialogData. It copies the list to
 * persistent data when there is no saved copy or the day differs from the last one loaded in this
 * run.
 */
using UnityEngine;
using System.IO;

public class DayDialogProgress 
{
    /// <summary>
    /// Static, so the day check spans every instance created during the run.
    /// </summary>
    static int _lastDay;
    public static DayDialog[] DayDialogData;
    public DayDialogProgress()
    {
        DaySettings daySettings = new DaySettings();
        if (!File.Exists(Path.Combine(Application.persistentDataPath, "DayDialogs")) || _lastDay!=daySettings.Data.day)
        {
            _lastDay = daySettings.Data.day;
            PlayerProgress playerProgress = new PlayerProgress();
            SaveSystem saveSystem = new SaveSystem();
            DayDialogData = saveSystem.Load<DayDialog[]>(Path.Combine(Application.streamingAssetsPath, string.Format("Week {0}", playerProgress.Data.week), string.Format("Day {0}", playerProgress.Data.day), "Cafe", "DayDialogs"));
            if (DayDialogData != null)
            {
                saveSystem.Save<DayDialog[]>(DayDialogData, Path.Combine(Application.persistentDataPath, "DayDialogs"));
            }
        }
    }
}
