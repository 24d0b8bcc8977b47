/*
 * Holds the player's patience, health, week, day, win and loss counts and flags in one static
 * record shared by every PlayerProgress instance and stored as a file in persistent data. The
 * constructor loads that file or creates it with health 100, week 1 and day 1, leaving the other
 * fields at zero or false. Each setter changes the shared record and rewrites the whole file at
 * once.
 */
using System.IO;
using UnityEngine;

[System.Serializable]
public class PlayerProgressData
{
    public float patience;
    public float health;

    public int week;
    public int day;

    public int lossCount;
    public int winCount;

    public bool newGameIsWas;

    public bool fired;
}

public class PlayerProgress
{
    /// <summary>
    /// Setters write through this field, so after ClearGlobalData a new instance must be built
    /// before any setter runs.
    /// </summary>
    static private PlayerProgressData _globalData;
    static private SaveSystem SaveSystem;
    static private string FilePath;
    
    public PlayerProgressData Data { get; private set; }

    public PlayerProgress()
    {
        FilePath = Path.Combine(Application.persistentDataPath, "PlayerProgressData");
        SaveSystem = new SaveSystem();

        if (_globalData == null)
        {
            if (!File.Exists(FilePath))
            {
                _globalData = new PlayerProgressData()
                {
                    health = 100,
                    week = 1,
                    day = 1,
                };

                Data = _globalData;
                SaveSystem.Save(Data, FilePath);
            }
            else
            {
                _globalData = SaveSystem.Load<PlayerProgressData>(FilePath);
                Data = _globalData;
            }
        }
        else
        {
            Data = _globalData;
        }
    }

    /// <summary>
    /// The next constructor rereads the file, or recreates the defaults if the file is gone.
    /// </summary>
    static public void ClearGlobalData()
    {
        _globalData = null;
    }

    public void SetPatience(float patience)
    {
        _globalData.patience = patience;
        Data = _globalData;
        SaveSystem.Save(Data, FilePath);
    }

    /// <summary>
    /// Patience has no bounds here, and a negative amount lowers it.
    /// </summary>
    public void AddPatience(float patience)
    {
        _globalData.patience += patience;
        Data = _globalData;
        SaveSystem.Save(Data, FilePath);
    }

    public void SetHealth(float health)
    {
        _globalData.health = Mathf.Clamp(health, 0, 100);
        Data = _globalData;
        SaveSystem.Save(Data, FilePath);
    }

    /// <summary>
    /// Health stays within 0..100: 90 plus 30 gives 100, and 20 minus 50 gives 0.
    /// </summary>
    public void AddHealth(float health)
    {
        _globalData.health = Mathf.Clamp(_globalData.health + health, 0, 100);
        Data = _globalData;
        SaveSystem.Save(Data, FilePath);
    }

    public void SetWeek(int week)
    {
        _globalData.week = week;
        Data = _globalData;
        SaveSystem.Save(Data, FilePath);
    }

    public void SetDay(int day)
    {
        _globalData.day = day;
        Data = _globalData;
        SaveSystem.Save(Data, FilePath);
    }

    public void AddWin()
    {
        _globalData.winCount++;
        Data = _globalData;
        SaveSystem.Save(Data, FilePath);
    }

    public void SetWin(int value)
    {
        _globalData.winCount = value;
        Data = _globalData;
        SaveSystem.Save(Data, FilePath);
    }

    public void AddLoss()
    {
        _globalData.lossCount++;
        Data = _globalData;
        SaveSystem.Save(Data, FilePath);
    }

    public void SetLoss(int value)
    {
        _globalData.lossCount = value;
        Data = _globalData;
        SaveSystem.Save(Data, FilePath);
    }

    public void SetNewGameIsWas(bool value)
    {
        _globalData.newGameIsWas = value;
        Data = _globalData;
        SaveSystem.Save(Data, FilePath);
    }

    /// <summary>
    /// DayDialogCloud.Load checks this flag and shows the fired dialog instead of the day's dialog;
    /// DaySettings.NewDay sets it.
    /// </summary>
    public void SetFired(bool value)
    {
        _globalData.fired = value;
        Data = _globalData;
        SaveSystem.Save(Data, FilePath);
    }
}
