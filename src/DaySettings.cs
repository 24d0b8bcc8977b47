/*
 * Keeps the current day, the day interval and the new-week flag in one static record shared by
 * every DaySettings instance and stored as a file in persistent data. The constructor loads or
 * creates that record, each setter changes it and rewrites the whole file at once, and NewDay
 * advances the calendar together with PlayerProgress.
 */
using System.IO;
using UnityEngine;


[System.Serializable]
public class DaySettingsData
{
    public int day;
    public DayInterval currentDayInterval;
    public bool showNewWeekUI;
}


public class DaySettings
{
    /// <summary>
    /// Shared by all instances. The setters write through this field, so after ClearGlobalData a
    /// constructor must fill it again before any setter runs.
    /// </summary>
    static private DaySettingsData _globalData;
    static private SaveSystem SaveSystem;
    static private string FilePath;

    public DaySettingsData Data { get; private set; }

    public DaySettings()
    {
        FilePath = Path.Combine(Application.persistentDataPath, "DaySettingsData");
        SaveSystem = new SaveSystem();

        if (_globalData == null)
        {
            if (!File.Exists(FilePath))
            {
                _globalData = new DaySettingsData()
                {
                    day = 1,
                    currentDayInterval = DayInterval.start
                };

                Data = _globalData;
                SaveSystem.Save(Data, FilePath);
            }
            else
            {
                _globalData = SaveSystem.Load<DaySettingsData>(FilePath);
                Data = _globalData;
            }
        }
        else
        {
            Data = _globalData;
        }
    }

    /// <summary>
    /// Makes the next constructor reread the file, or recreate it with day 1 if the file is gone.
    /// </summary>
    static public void ClearGlobalData()
    {
        _globalData = null;
    }
    public void SetDay(int day)
    {
        _globalData.day = day;
        Data = _globalData;
        SaveSystem.Save(Data, FilePath);
    }

    public void SetDayInterval(DayInterval dayInterval)
    {
        _globalData.currentDayInterval = dayInterval;
        Data = _globalData;
        SaveSystem.Save(Data, FilePath);
    }

    public void SetShowNewWeekUI(bool value)
    {
        _globalData.showNewWeekUI = value;
        Data = _globalData;
        SaveSystem.Save(Data, FilePath);
    }

    public void NewDay()
    {
        WeekSettings weekSettings = new WeekSettings();
        PlayerProgress playerProgress = new PlayerProgress();

        _globalData.day++;
        // Day 7 becomes 8 here and rolls over: the day returns to 1 and the player's week goes up
        // by one. With enough patience the next week is loaded and its intro is flagged; otherwise
        // the player is marked fired.
        if (_globalData.day > 7)
        {
            if(playerProgress.Data.patience >= weekSettings.Data.PatienceForContinue)
            {
                _globalData.day = 1;
                playerProgress.SetWeek(playerProgress.Data.week + 1);
                playerProgress.SetDay(_globalData.day);
                weekSettings.LoadNewWeek(playerProgress.Data.week);
                _globalData.showNewWeekUI = true;
            }
            else
            {
                _globalData.day = 1;
                playerProgress.SetWeek(playerProgress.Data.week + 1);
                playerProgress.SetDay(_globalData.day);
                playerProgress.SetFired(true);

            }
        }
        else
        {
            playerProgress.SetDay(_globalData.day);
        }
        _globalData.currentDayInterval = DayInterval.start;
        Data = _globalData;
        SaveSystem.Save(Data, FilePath);
    }
}
