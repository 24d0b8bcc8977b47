using System.IO;
using UnityEngine;

[System.Serializable]
public class WeekSettingsData
{
    public int Week;
    public int PatienceForContinue;
}

/// <summary>
/// Thin handle over one shared static week state, saved under persistentDataPath; each week's
/// settings come from StreamingAssets/Week N/WeekSettingsData.
/// </summary>
public class WeekSettings
{
    static private WeekSettingsData _globalData;
    static private SaveSystem SaveSystem;
    static private string FilePath;

    public WeekSettingsData Data { get; private set; }

    public WeekSettings()
    {
        FilePath = Path.Combine(Application.persistentDataPath, "WeekSettingsData");
        SaveSystem = new SaveSystem();

        if (_globalData == null)
        {
            if (!File.Exists(FilePath))
            {
                // A first run with nothing saved starts at week 1.
                LoadNewWeek(1);
            }
            else
            {
                _globalData = SaveSystem.Load<WeekSettingsData>(FilePath);
            }
        }
        Data = _globalData;
    }

    static public void ClearGlobalData()
    {
        _globalData = null;
    }

    /// <summary>
    /// Reads the week's settings from streaming assets and saves them. A week with no file keeps
    /// the previous threshold.
    /// </summary>
    public void LoadNewWeek(int week)
    {
        WeekSettingsData loaded = SaveSystem.Load<WeekSettingsData>(Path.Combine(Application.streamingAssetsPath, $"Week {week}", "WeekSettingsData"));
        if (loaded == null)
        {
            Debug.LogWarning($"WeekSettings: no settings for week {week}");
            loaded = new WeekSettingsData()
            {
                PatienceForContinue = _globalData != null ? _globalData.PatienceForContinue : 0
            };
        }
        loaded.Week = week;
        _globalData = loaded;
        Data = _globalData;
        SaveSystem.Save(Data, FilePath);
    }
}
