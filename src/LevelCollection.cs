/*
 * One level per deck size: the current deck's level is the one matching the number of filled deck
 * items. A level gains XP up to its config bound, then turns platinium while it can still collect
 * coins up to its MaxCollecting. Coins accumulate as a float; only whole coins are handed out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class Level
{
    public Level(int index)
    {
        Index = index;
    }

    public int Index { get; private set; }
    public float XP { get; set; }
    public int NormalGameCounter { get; set; }
    public int TokenGameCounter { get; set; }
    public float GainInCoins { get; set; }

    public LevelConfig Config => ScriptableObjectsManager.GameConfig.LevelConfigs[Mathf.Clamp(Index, 0, ScriptableObjectsManager.GameConfig.LevelConfigs.Count - 1)];

    public bool HasGainAllXP => XP >= Config.XPBound;

    public float XPProgressInPercent => Config.XPBound > 0 ? Mathf.Clamp01(XP / Config.XPBound) : 1f;

    public bool HasReachedHardMode => HasGainAllXP;

    public bool IsPlatinium => HasGainAllXP && GainInCoins < Config.MaxCollecting;

    public int NbFlipPerUnic => 1 + Index / 3;

    /// <summary>
    /// Adds coins and returns how many whole coins were crossed.
    /// </summary>
    public int AddCoins(float coins)
    {
        float previous = GainInCoins;
        GainInCoins += coins;
        return (int)Math.Floor(GainInCoins) - (int)Math.Floor(previous);
    }
}

[Serializable]
public class LevelCollection
{
    public List<Level> Levels = new List<Level>();

    [NonSerialized] private int _rank;

    public LevelCollection()
    {
        CalculateGlobalRank();
    }

    public int Rank => _rank;

    public bool IsRankPlatinium => Levels.Count > 0 && Levels.All(e => e.HasGainAllXP);

    public Level CurrentDeckLevel
    {
        get
        {
            EnsureLevels();
            return Levels[Mathf.Clamp(UserDataManager.NbFilledDeckItem - 1, 0, Levels.Count - 1)];
        }
    }

    public bool WillCurrentDeckGrantXP => !CurrentDeckLevel.HasGainAllXP;

    public bool IsCurrentDeckPlatinium => CurrentDeckLevel.IsPlatinium;

    public bool WillCurrentDeckTriggerUnishRush => CurrentDeckLevel.XPProgressInPercent >= 0.5f;

    /// <summary>
    /// Patterns of the newest deck item stay locked until the level's XP progress frees them.
    /// </summary>
    public int NbPatternLockedByProgressInCurrentDeck
    {
        get
        {
            var level = CurrentDeckLevel;
            if (level.HasGainAllXP) return 0;
            return Mathf.FloorToInt((ScriptableObjectsManager.GameConfig.NbPatternPerDeckItem - 1) * (1f - level.XPProgressInPercent));
        }
    }

    public void CalculateGlobalRank()
    {
        EnsureLevels();
        int nbComplete = Levels.Count(e => e.HasGainAllXP);
        _rank = Mathf.Clamp(nbComplete, 0, Math.Max(0, ScriptableObjectsManager.GameConfig.RankConfigs.Count - 1));
    }

    public bool AttemptUnlockLevel(int levelIndex)
    {
        EnsureLevels();
        return levelIndex >= 0 && levelIndex < Levels.Count;
    }

    public bool WillAdditionnalXPInCurrentDeckCompleteLevel(float xp)
    {
        var level = CurrentDeckLevel;
        return !level.HasGainAllXP && level.XP + xp >= level.Config.XPBound;
    }

    /// <summary>
    /// Counts a normal game on the current deck's level; returns the whole coins gained.
    /// </summary>
    public int IncreaseCurrentDeckGameCounter(float xp, float coins)
    {
        var level = CurrentDeckLevel;
        level.NormalGameCounter++;
        int nbCoins = 0;
        if (!level.HasGainAllXP)
        {
            level.XP = Math.Min(level.XP + xp, level.Config.XPBound);
            nbCoins = level.AddCoins(coins);
        }
        else if (level.IsPlatinium)
        {
            nbCoins = level.AddCoins(Math.Min(coins, level.Config.MaxCollecting - level.GainInCoins));
        }
        CalculateGlobalRank();
        return nbCoins;
    }

    public int IncreaseCurrentDeckTokenGameCounter(GameModeEnum gameMode, float coins)
    {
        var level = CurrentDeckLevel;
        level.TokenGameCounter++;
        return level.AddCoins(coins);
    }

    private void EnsureLevels()
    {
        if (Levels == null) Levels = new List<Level>();
        int count = Math.Max(1, ScriptableObjectsManager.GameConfig.LevelConfigs.Count);
        while (Levels.Count < count)
        {
            Levels.Add(new Level(Levels.Count));
        }
    }
}
