/*
 * Tracks wood and gold chests that fill from rewards up to a size set by rank and active game-mode
 * tokens, and become ready when a countdown ends. Countdowns live in memory as seconds left, with
 * -1 meaning none is running; UpdateNbSecondsLeft subtracts real time elapsed since its last call,
 * and FillChests, EmptyChests and GetDateTimesBeforeSaving call it first. Across saves, countdowns
 * become wall-clock target times in ChestDateTimes via GetDateTimesBeforeSaving, and
 * InitializeOnLoad turns them back into seconds; it reads chest contents, so those must already
 * hold their loaded values.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Ready times for each chest; null means no countdown resumes on load.
/// </summary>
[Serializable]
public class ChestDateTimes
{
    public DateTime? WoodChestDateTime;
    public DateTime? GoldChestDateTime;
}

[Serializable]
public class ChestCollection
{
    /// <summary>
    /// Seconds until each chest is ready, -1 when no countdown runs; not serialized, so
    /// InitializeOnLoad rebuilds them.
    /// </summary>
    [NonSerialized] private float _nbSecondsLeftBeforeWoodChest;
    [NonSerialized] private float _nbSecondsLeftBeforeGoldChest;

    [NonSerialized] private float _lastMonitoringRealTimeSinceStartup;

    [NonSerialized] private bool _isLoaded;
    
    public ChestCollection()
    {
        NbWoodInChest = 0;
        NbGoldInChest = 0;
        
        _nbSecondsLeftBeforeWoodChest = -1;
        _nbSecondsLeftBeforeGoldChest = -1;
    }

    public int NbWoodInChest { get; private set; }

    public int NbGoldInChest { get; private set; }

    /// <summary>
    /// Returns -1 when no countdown runs, and 0 for any currency other than wood or gold.
    /// </summary>
    public float NbSecondsLeftOnChest(VirtualMoneyTypeEnum vmType)
    {
        switch (vmType)
        {
            case VirtualMoneyTypeEnum.Wood:
                return _nbSecondsLeftBeforeWoodChest;

            case VirtualMoneyTypeEnum.Gold:
                return _nbSecondsLeftBeforeGoldChest;
        }

        return 0f;
    }
    
    public bool IsChestEmpty(VirtualMoneyTypeEnum vmType)
    {
        var isEmpty = true;
        
        switch (vmType)
        {
            case VirtualMoneyTypeEnum.Wood:
                isEmpty = NbWoodInChest <= 0;
                break;

            case VirtualMoneyTypeEnum.Gold:
                isEmpty = NbGoldInChest <= 0;
                break;
        }

        return isEmpty;
    }

    /// <summary>
    /// Ready means non-empty with an ended (negative) countdown; nothing is refreshed here, so the
    /// result reflects the last UpdateNbSecondsLeft.
    /// </summary>
    public bool IsChestReady(VirtualMoneyTypeEnum vmType)
    {
        var isReady = false;

        if (!IsChestEmpty(vmType))
        {
            switch (vmType)
            {
                case VirtualMoneyTypeEnum.Wood:
                    isReady = _nbSecondsLeftBeforeWoodChest < 0;
                    break;

                case VirtualMoneyTypeEnum.Gold:
                    isReady = _nbSecondsLeftBeforeGoldChest < 0;
                    break;
            }
        }
        
        return isReady;
    }
    
    public int ChestContent(VirtualMoneyTypeEnum vmType)
    {
        var content = 0;
        
        switch (vmType)
        {
            case VirtualMoneyTypeEnum.Wood:
                content = NbWoodInChest;
                break;

            case VirtualMoneyTypeEnum.Gold:
                content = NbGoldInChest;
                break;
        }

        return content;
    }

    public int ChestSize(VirtualMoneyTypeEnum vmType)
    {
        var size = 0;

        var rank = UserDataManager.GameCompletion.LevelCollection.Rank;

        // Platinum rank always uses config entry 11 regardless of the stored rank.
        if (UserDataManager.GameCompletion.LevelCollection.IsRankPlatinium)
        {
            rank = 11;
        }

        switch (vmType)
        {
            case VirtualMoneyTypeEnum.Wood:
                size = ScriptableObjectsManager.GameConfig.RankConfigs[rank].WoodChestSize;
                
                // An active UnlimitedFlip token, forever or timed, adds an offset to the rank's
                // wood size, whereas an UnlimitedTime token replaces the gold size outright.
                if (UserDataManager.GameCompletion.GameModeTokenCollection.HasUnlimitedGameModeForever(GameModeTokenEnum.UnlimitedFlip) || UserDataManager.GameCompletion.GameModeTokenCollection.HasUnlimitedGameModeForXHours(GameModeTokenEnum.UnlimitedFlip))
                {
                    size += ScriptableObjectsManager.GameConfig.UnlimitedTokenUnlimitedFlipOffsetWoodChestSize;
                }
                
                break;

            case VirtualMoneyTypeEnum.Gold:
                if (UserDataManager.GameCompletion.GameModeTokenCollection.HasUnlimitedGameModeForever(GameModeTokenEnum.UnlimitedTime) || UserDataManager.GameCompletion.GameModeTokenCollection.HasUnlimitedGameModeForXHours(GameModeTokenEnum.UnlimitedTime))
                {
                    size = ScriptableObjectsManager.GameConfig.UnlimitedTokenUnlimitedTimeExpandedGoldChestSize;
                }
                else
                {
                    size = ScriptableObjectsManager.GameConfig.RankConfigs[rank].GoldChestSize;
                }

                break;
        }

        return size;
    }
    
    public void FillChests(int nbWood, int nbGold)
    {
        UpdateNbSecondsLeft();

        if(nbWood > 0)
        {
            // The countdown starts only when currency goes into an empty chest; later fills don't
            // restart it.
            if (IsChestEmpty(VirtualMoneyTypeEnum.Wood))
            {
                _nbSecondsLeftBeforeWoodChest = ScriptableObjectsManager.GameConfig.NbSecondsWoodChest;
            }

            var chestSize = ChestSize(VirtualMoneyTypeEnum.Wood);

            // Fills are capped at the size: size 10 with 8 inside plus 5 gives 10. A chest already
            // above a since-shrunk size is left as is.
            if (NbWoodInChest < chestSize)
            {
                NbWoodInChest = Math.Min(NbWoodInChest + nbWood, chestSize);
            }
        }

        if (nbGold > 0)
        {
            if (IsChestEmpty(VirtualMoneyTypeEnum.Gold))
            {
                _nbSecondsLeftBeforeGoldChest = ScriptableObjectsManager.GameConfig.NbSecondsGoldChest;
            }

            var chestSize = ChestSize(VirtualMoneyTypeEnum.Gold);

            if (NbGoldInChest < chestSize)
            {
                NbGoldInChest = Math.Min(NbGoldInChest + nbGold, chestSize);
            }
        }
    }

    public void EmptyChests(bool emptyWood, bool emptyGold)
    {
        // Elapsed time is applied first so a chest not being emptied keeps an accurate countdown.
        UpdateNbSecondsLeft();

        if (emptyWood)
        {
            NbWoodInChest = 0;
            _nbSecondsLeftBeforeWoodChest = -1;
        }
        
        if (emptyGold)
        {
            NbGoldInChest = 0;
            _nbSecondsLeftBeforeGoldChest = -1;
        }
    }
    
    public void InitializeOnLoad(ChestDateTimes chestDateTimes)
    {
        if (chestDateTimes == null)
        {
            chestDateTimes = new ChestDateTimes();
        }
        
        // A countdown resumes only for a non-empty chest with a saved target; a target less than a
        // second ahead means it ended while closed, so the chest is ready. A target 89.7s ahead
        // gives 89, since the cast drops fractions.
        if (!chestDateTimes.WoodChestDateTime.HasValue || NbWoodInChest == 0)
        {
            _nbSecondsLeftBeforeWoodChest = -1;
        }
        else
        {
            var diffWood = chestDateTimes.WoodChestDateTime.Value.Subtract(DateTime.Now);

            if (diffWood.CompareTo(TimeSpan.FromSeconds(1)) < 0)
            {
                _nbSecondsLeftBeforeWoodChest = -1;
            }
            else
            {
                _nbSecondsLeftBeforeWoodChest = (int) diffWood.TotalSeconds ;
            }
        }
        
        if (!chestDateTimes.GoldChestDateTime.HasValue || NbGoldInChest == 0)
        {
            _nbSecondsLeftBeforeGoldChest = -1;
        }
        else
        {
            var diffGold = chestDateTimes.GoldChestDateTime.Value.Subtract(DateTime.Now);
        
            if (diffGold.CompareTo(TimeSpan.FromSeconds(1)) < 0)
            {
                _nbSecondsLeftBeforeGoldChest = -1;
            }
            else
            {
                _nbSecondsLeftBeforeGoldChest = (int) diffGold.TotalSeconds;
            }
        }

        // Sets the real-time baseline so the next update subtracts only time elapsed since
        // loading.
        _lastMonitoringRealTimeSinceStartup = Time.realtimeSinceStartup;

        _isLoaded = true;
    }

    public ChestDateTimes GetDateTimesBeforeSaving()
    {
        var todayNow = DateTime.Now;

        UpdateNbSecondsLeft();

        var dateTimes = new ChestDateTimes();

        // A positive countdown on a non-empty chest is saved as now plus seconds left, e.g. now +
        // 120s; otherwise null, which InitializeOnLoad treats as no countdown.
        if (_nbSecondsLeftBeforeWoodChest > 0 && NbWoodInChest > 0)
        {
            dateTimes.WoodChestDateTime = todayNow.AddSeconds(_nbSecondsLeftBeforeWoodChest);
        }
        else
        {
            dateTimes.WoodChestDateTime = null;
        }

        if (_nbSecondsLeftBeforeGoldChest > 0 && NbGoldInChest > 0)
        {
            dateTimes.GoldChestDateTime = todayNow.AddSeconds(_nbSecondsLeftBeforeGoldChest);
        }
        else
        {
            dateTimes.GoldChestDateTime = null;
        }

        return dateTimes;
    }
    
    public void UpdateNbSecondsLeft()
    {
        var realtimeSinceStartup = Time.realtimeSinceStartup;
        // Time.realtimeSinceStartup ignores Time.timeScale, so slowed or paused game time doesn't
        // stall the countdowns.
        var deltaRealtimeSinceStartup = realtimeSinceStartup - _lastMonitoringRealTimeSinceStartup;

        if (_nbSecondsLeftBeforeWoodChest > 0)
        {
            _nbSecondsLeftBeforeWoodChest -= deltaRealtimeSinceStartup;

            // Ending snaps to -1 so the countdown is never decremented again: 5s left with 7s
            // elapsed gives -2, stored as -1.
            if (_nbSecondsLeftBeforeWoodChest <= 0)
            {
                _nbSecondsLeftBeforeWoodChest = -1;
            }
        }
        
        if (_nbSecondsLeftBeforeGoldChest > 0)
        {
            _nbSecondsLeftBeforeGoldChest -= deltaRealtimeSinceStartup;
            
            if (_nbSecondsLeftBeforeGoldChest <= 0)
            {
                _nbSecondsLeftBeforeGoldChest = -1;
            }
        }

        _lastMonitoringRealTimeSinceStartup = realtimeSinceStartup;
    }
}
