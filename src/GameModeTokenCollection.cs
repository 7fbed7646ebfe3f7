/*
 * Tokens for the unlimited game modes: a stock of single-game tokens per mode, and unlocks that
 * make a mode free forever or for a number of hours. Timed unlocks count down in memory as seconds
 * left, -1 meaning none runs, and become wall-clock end times in GameModeTokenDateTimes across
 * saves, as ChestCollection does for its chests.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// End time of each mode's timed unlock; null means none resumes on load.
/// </summary>
[Serializable]
public class GameModeTokenDateTimes
{
    public DateTime? UnlimitedFlipDateTime;
    public DateTime? UnlimitedTimeDateTime;
}

[Serializable]
public class GameModeTokenCollection
{
    private const float NbSecondsForXHours = 24 * 3600f;

    private Dictionary<GameModeTokenEnum, int> _tokenStocks = new Dictionary<GameModeTokenEnum, int>();
    private List<GameModeTokenEnum> _unlockedForever = new List<GameModeTokenEnum>();

    [NonSerialized] private Dictionary<GameModeTokenEnum, float> _nbSecondsLeft = new Dictionary<GameModeTokenEnum, float>();
    [NonSerialized] private float _lastMonitoringRealTimeSinceStartup;

    public int TokenStock(GameModeTokenEnum token)
    {
        return _tokenStocks.TryGetValue(token, out int stock) ? stock : 0;
    }

    public void OffsetTokenStock(GameModeTokenEnum token, int offset)
    {
        _tokenStocks[token] = Math.Max(TokenStock(token) + offset, 0);
    }

    public void ConsumeToken(GameModeTokenEnum token)
    {
        OffsetTokenStock(token, -1);
    }

    public bool HasUnlimitedGameModeForever(GameModeTokenEnum token)
    {
        return _unlockedForever.Contains(token);
    }

    public bool HasUnlimitedGameModeForXHours(GameModeTokenEnum token)
    {
        return NbSecondsLeft(token) > 0;
    }

    public bool HasToken(GameModeEnum gameMode)
    {
        var token = gameMode == GameModeEnum.UnlimitedTime ? GameModeTokenEnum.UnlimitedTime : GameModeTokenEnum.UnlimitedFlip;
        return HasUnlimitedGameModeForever(token) || HasUnlimitedGameModeForXHours(token) || TokenStock(token) > 0;
    }

    /// <summary>
    /// Returns false when the mode is already unlocked forever, so nothing changes.
    /// </summary>
    public bool UnlockUnlimitedGameMode(GameModeTokenEnum token, bool forever)
    {
        if (HasUnlimitedGameModeForever(token))
        {
            return false;
        }

        UpdateNbSecondsLeft(false);
        if (forever)
        {
            _unlockedForever.Add(token);
            _nbSecondsLeft[token] = -1;
        }
        else
        {
            _nbSecondsLeft[token] = Math.Max(NbSecondsLeft(token), 0) + NbSecondsForXHours;
        }

        return true;
    }

    public float NbSecondsLeft(GameModeTokenEnum token)
    {
        return _nbSecondsLeft.TryGetValue(token, out float seconds) ? seconds : -1;
    }

    /// <summary>
    /// Subtracts the real time elapsed since the last call; a timed unlock that ends is saved as
    /// ended when saveWhenEnded is set.
    /// </summary>
    public void UpdateNbSecondsLeft(bool saveWhenEnded = true)
    {
        var realtimeSinceStartup = Time.realtimeSinceStartup;
        var delta = realtimeSinceStartup - _lastMonitoringRealTimeSinceStartup;
        _lastMonitoringRealTimeSinceStartup = realtimeSinceStartup;

        var hasEnded = false;
        foreach (GameModeTokenEnum token in Enum.GetValues(typeof(GameModeTokenEnum)))
        {
            if (NbSecondsLeft(token) > 0)
            {
                _nbSecondsLeft[token] -= delta;
                if (_nbSecondsLeft[token] <= 0)
                {
                    _nbSecondsLeft[token] = -1;
                    hasEnded = true;
                }
            }
        }

        if (hasEnded && saveWhenEnded)
        {
            UserDataManager.SaveGameModeTokenDateTimes();
        }
    }

    public void InitializeOnLoad(GameModeTokenDateTimes dateTimes)
    {
        _nbSecondsLeft = new Dictionary<GameModeTokenEnum, float>();
        _tokenStocks ??= new Dictionary<GameModeTokenEnum, int>();
        _unlockedForever ??= new List<GameModeTokenEnum>();
        if (dateTimes != null)
        {
            _nbSecondsLeft[GameModeTokenEnum.UnlimitedFlip] = SecondsUntil(dateTimes.UnlimitedFlipDateTime);
            _nbSecondsLeft[GameModeTokenEnum.UnlimitedTime] = SecondsUntil(dateTimes.UnlimitedTimeDateTime);
        }
        _lastMonitoringRealTimeSinceStartup = Time.realtimeSinceStartup;
    }

    private static float SecondsUntil(DateTime? dateTime)
    {
        var diff = dateTime.HasValue ? dateTime.Value.Subtract(DateTime.Now) : TimeSpan.Zero;
        return diff > TimeSpan.Zero ? (int)diff.TotalSeconds : -1;
    }

    public GameModeTokenDateTimes GetDateTimesBeforeSaving()
    {
        var todayNow = DateTime.Now;

        UpdateNbSecondsLeft(false);

        var dateTimes = new GameModeTokenDateTimes();
        if (NbSecondsLeft(GameModeTokenEnum.UnlimitedFlip) > 0)
        {
            dateTimes.UnlimitedFlipDateTime = todayNow.AddSeconds(NbSecondsLeft(GameModeTokenEnum.UnlimitedFlip));
        }
        if (NbSecondsLeft(GameModeTokenEnum.UnlimitedTime) > 0)
        {
            dateTimes.UnlimitedTimeDateTime = todayNow.AddSeconds(NbSecondsLeft(GameModeTokenEnum.UnlimitedTime));
        }

        return dateTimes;
    }
}
