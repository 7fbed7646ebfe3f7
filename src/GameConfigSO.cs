/*
 * Game rules: timers, XP and coin rates, prices, chests, gifts and per-level configs.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// CreateAssetMenu adds a "Game Config SO" entry to the editor's create menu. The values tuned on
/// that asset are what the game uses; the initializers only seed new assets.
/// </summary>
[CreateAssetMenu(fileName = "GameConfigSO", menuName = "Game Config SO")]
public class GameConfigSO : ScriptableObject
{
    /// <summary>
    /// XP, nerf and multiplier values are plain factors read by other code. The 0.5 and 1 here are
    /// only new-asset defaults.
    /// </summary>
    [SerializeField] private int _baseXPPerDeckItem = 100;
    [SerializeField] private float _boosterXPNerf_FlipBunch = 0.5f;
    [SerializeField] private float _boosterXPNerf_Hint = 0.5f;
    [SerializeField] private float _boosterXPNerf_TimeFreeze = 0.5f;
    [SerializeField] private float _boosterXPNerf_UnicBomb = 0.5f;
    [SerializeField] private float _dailyUnlimitedFlipGameBonusLerpTo = 1f;
    [SerializeField] private float _dailyUnlimitedTimeGameBonusLerpTo = 1f;
    [SerializeField] private int _defaultNbGoldSubstracted = 1;
    [SerializeField] private float _hardModeTimerMultiplier = 1f;
    [SerializeField] private float _hintCenter_Precision_InUnit = 0.5f;
    /// <summary>
    /// LevelConfigs is indexed by level index in GetXpToCoinRate, clamped to its range, so it needs
    /// at least one entry.
    /// </summary>
    [SerializeField] private List<LevelConfig> _levelConfigs = new List<LevelConfig>();
    [SerializeField] private int _maxDailyUnlimitedFlipTokenGift_BeforeNerf = 1;
    [SerializeField] private int _maxDailyUnlimitedFlipTokenGift_IfNoXPGranted = 1;
    [SerializeField] private int _nbFlipPerFlipBunch = 1;
    [SerializeField] private int _nbMinDeckItemToPlayUnlimitedFlip = 1;
    [SerializeField] private int _nbMinDeckItemToPlayUnlimitedTime = 1;
    [SerializeField] private int _nbPatternPerDeckItem = 1;
    /// <summary>
    /// The chest timers are counted in seconds. On a new asset, 14400 is four hours for gold and
    /// 3600 is one hour for wood.
    /// </summary>
    [SerializeField] private float _nbSecondsGoldChest = 14400f;
    [SerializeField] private float _nbSecondsWoodChest = 3600f;
    [SerializeField] private List<int> _nbStarterFlips = new List<int>();
    /// <summary>
    /// The per-pack-bought configs are indexed by the number of packs already bought, clamped, so
    /// the last entry repeats for every higher count.
    /// </summary>
    [SerializeField] private List<PerPackBoughtConfig> _perPackBoughtConfigs = new List<PerPackBoughtConfig>();
    [SerializeField] private List<RankConfig> _rankConfigs = new List<RankConfig>();
    [SerializeField] private int _shardGiftOdd_NewCollecting = 1;
    [SerializeField] private List<int> _shardGiftOdds_OrderedCollecting = new List<int>();
    [SerializeField] private float _starterHintCenter_Precision_InUnit_Normal = 0.5f;
    [SerializeField] private float _starterHintCenter_Precision_InUnit_UnlimitedFlip = 0.5f;
    [SerializeField] private List<int> _starterHintUntilNbDoublonLeft = new List<int>();
    [SerializeField] private float _temporaryFlip_SpoilDuration = 0.5f;
    [SerializeField] private float _temporaryFlip_WaitDuration = 0.5f;
    [SerializeField] private float _timerPercentRefillOnFlip_Normal = 1f;
    [SerializeField] private List<VirtualMoneyPayout> _tutorialFreeBoosters = new List<VirtualMoneyPayout>();
    [SerializeField] private List<float> _unicRush_IndexToTimer = new List<float>();
    [SerializeField] private List<float> _unicRush_IndexToTimer_Soft = new List<float>();
    [SerializeField] private float _unlimitedFlipTokenGiftOdd = 0.5f;
    [SerializeField] private float _unlimitedFlipTokenGiftOdd_Nerfed = 0.5f;
    [SerializeField] private int _unlimitedTokenUnlimitedFlipOffsetWoodChestSize = 1;
    [SerializeField] private int _unlimitedTokenUnlimitedTimeExpandedGoldChestSize = 1;
    [SerializeField] private float _xPNerf_Continue = 0.5f;
    [SerializeField] private float _xPNerf_Skip = 0.5f;
    [SerializeField] private float _xPNerf_SpoiledFalseUnic = 0.5f;
    [SerializeField] private float _xPNerf_SpoiledTrueUnic = 0.5f;
    [SerializeField] private float _xPNerf_UnicRushSpoiledTrueUnic = 0.5f;
    [SerializeField] private float _xPPerfect_CoinGainMultiplicator = 1f;
    [SerializeField] private float _xPPerfect_GoldGainMultiplicator = 1f;
    [SerializeField] private float _xPPerfect_WoodGainMultiplicator = 1f;
    [SerializeField] private float _xPPerfect_XPGainMultiplicator = 1f;
    /// <summary>
    /// The normal timer base list is indexed by deck item count minus one in GetNormalTimer,
    /// clamped, so it needs at least one entry.
    /// </summary>
    [SerializeField] private List<float> _normalTimerBaseByNbDeckItem = new List<float>();
    [SerializeField] private float _normalTimerPerDoublonLeft = 0.5f;
    /// <summary>
    /// These four values feed GetUnlimitedFlipCurveTimer and GetUnlimitedFlipAddDurationOnFlip: the
    /// base, the extra per doublon left, the floor, and the time added per flip.
    /// </summary>
    [SerializeField] private float _unlimitedFlipTimerBase = 10f;
    [SerializeField] private float _unlimitedFlipTimerPerDoublonLeft = 0.5f;
    [SerializeField] private float _unlimitedFlipTimerMin = 3f;
    [SerializeField] private float _unlimitedFlipAddDurationOnFlip = 6f;
    /// <summary>
    /// Accelerating a chest costs coins per minute left, and gold costs twice wood on a new asset.
    /// </summary>
    [SerializeField] private int _accelerateWoodChestCoinPerMinute = 1;
    [SerializeField] private int _accelerateGoldChestCoinPerMinute = 2;
    /// <summary>
    /// The level complete gifts list holds one entry per level index, read by
    /// GetLevelCompleteGifts.
    /// </summary>
    [SerializeField] private List<LevelCompleteGiftsConfig> _levelCompleteGifts = new List<LevelCompleteGiftsConfig>();

    /// <summary>
    /// The list properties hand back the asset's own list objects, so a caller that edits one edits
    /// the config held in memory.
    /// </summary>
    public int BaseXPPerDeckItem { get { return _baseXPPerDeckItem; } }
    public float BoosterXPNerf_FlipBunch { get { return _boosterXPNerf_FlipBunch; } }
    public float BoosterXPNerf_Hint { get { return _boosterXPNerf_Hint; } }
    public float BoosterXPNerf_TimeFreeze { get { return _boosterXPNerf_TimeFreeze; } }
    public float BoosterXPNerf_UnicBomb { get { return _boosterXPNerf_UnicBomb; } }
    public float DailyUnlimitedFlipGameBonusLerpTo { get { return _dailyUnlimitedFlipGameBonusLerpTo; } }
    public float DailyUnlimitedTimeGameBonusLerpTo { get { return _dailyUnlimitedTimeGameBonusLerpTo; } }
    public int DefaultNbGoldSubstracted { get { return _defaultNbGoldSubstracted; } }
    public float HardModeTimerMultiplier { get { return _hardModeTimerMultiplier; } }
    public float HintCenter_Precision_InUnit { get { return _hintCenter_Precision_InUnit; } }
    public List<LevelConfig> LevelConfigs { get { return _levelConfigs; } }
    public int MaxDailyUnlimitedFlipTokenGift_BeforeNerf { get { return _maxDailyUnlimitedFlipTokenGift_BeforeNerf; } }
    public int MaxDailyUnlimitedFlipTokenGift_IfNoXPGranted { get { return _maxDailyUnlimitedFlipTokenGift_IfNoXPGranted; } }
    public int NbFlipPerFlipBunch { get { return _nbFlipPerFlipBunch; } }
    public int NbMinDeckItemToPlayUnlimitedFlip { get { return _nbMinDeckItemToPlayUnlimitedFlip; } }
    public int NbMinDeckItemToPlayUnlimitedTime { get { return _nbMinDeckItemToPlayUnlimitedTime; } }
    public int NbPatternPerDeckItem { get { return _nbPatternPerDeckItem; } }
    public float NbSecondsGoldChest { get { return _nbSecondsGoldChest; } }
    public float NbSecondsWoodChest { get { return _nbSecondsWoodChest; } }
    public List<int> NbStarterFlips { get { return _nbStarterFlips; } }
    public List<PerPackBoughtConfig> PerPackBoughtConfigs { get { return _perPackBoughtConfigs; } }
    public List<RankConfig> RankConfigs { get { return _rankConfigs; } }
    public int ShardGiftOdd_NewCollecting { get { return _shardGiftOdd_NewCollecting; } }
    public List<int> ShardGiftOdds_OrderedCollecting { get { return _shardGiftOdds_OrderedCollecting; } }
    public float StarterHintCenter_Precision_InUnit_Normal { get { return _starterHintCenter_Precision_InUnit_Normal; } }
    public float StarterHintCenter_Precision_InUnit_UnlimitedFlip { get { return _starterHintCenter_Precision_InUnit_UnlimitedFlip; } }
    public List<int> StarterHintUntilNbDoublonLeft { get { return _starterHintUntilNbDoublonLeft; } }
    public float TemporaryFlip_SpoilDuration { get { return _temporaryFlip_SpoilDuration; } }
    public float TemporaryFlip_WaitDuration { get { return _temporaryFlip_WaitDuration; } }
    public float TimerPercentRefillOnFlip_Normal { get { return _timerPercentRefillOnFlip_Normal; } }
    public List<VirtualMoneyPayout> TutorialFreeBoosters { get { return _tutorialFreeBoosters; } }
    public List<float> UnicRush_IndexToTimer { get { return _unicRush_IndexToTimer; } }
    public List<float> UnicRush_IndexToTimer_Soft { get { return _unicRush_IndexToTimer_Soft; } }
    public float UnlimitedFlipTokenGiftOdd { get { return _unlimitedFlipTokenGiftOdd; } }
    public float UnlimitedFlipTokenGiftOdd_Nerfed { get { return _unlimitedFlipTokenGiftOdd_Nerfed; } }
    public int UnlimitedTokenUnlimitedFlipOffsetWoodChestSize { get { return _unlimitedTokenUnlimitedFlipOffsetWoodChestSize; } }
    public int UnlimitedTokenUnlimitedTimeExpandedGoldChestSize { get { return _unlimitedTokenUnlimitedTimeExpandedGoldChestSize; } }
    public float XPNerf_Continue { get { return _xPNerf_Continue; } }
    public float XPNerf_Skip { get { return _xPNerf_Skip; } }
    public float XPNerf_SpoiledFalseUnic { get { return _xPNerf_SpoiledFalseUnic; } }
    public float XPNerf_SpoiledTrueUnic { get { return _xPNerf_SpoiledTrueUnic; } }
    public float XPNerf_UnicRushSpoiledTrueUnic { get { return _xPNerf_UnicRushSpoiledTrueUnic; } }
    public float XPPerfect_CoinGainMultiplicator { get { return _xPPerfect_CoinGainMultiplicator; } }
    public float XPPerfect_GoldGainMultiplicator { get { return _xPPerfect_GoldGainMultiplicator; } }
    public float XPPerfect_WoodGainMultiplicator { get { return _xPPerfect_WoodGainMultiplicator; } }
    public float XPPerfect_XPGainMultiplicator { get { return _xPPerfect_XPGainMultiplicator; } }

    /// <summary>
    /// Unic duration for this deck size and number of doublons left; next is the one after a doublon less.
    /// </summary>
    public float GetNormalTimer(int nbDeckItems, int nbDoublonLeft, out float nextUnicTimerDuration)
    {
        // Deck item counts map to index count minus one, clamped. With 3 entries, 1 item reads
        // index 0, while 0 items and 7 items read indexes 0 and 2.
        float baseDuration = _normalTimerBaseByNbDeckItem[Mathf.Clamp(nbDeckItems - 1, 0, _normalTimerBaseByNbDeckItem.Count - 1)];
        // With base 20, 0.5 per doublon and 4 doublons left, this returns 22 and sets next to
        // 21.5. With 0 doublons left, both are 20, because Max keeps the next count from going
        // negative.
        nextUnicTimerDuration = baseDuration + _normalTimerPerDoublonLeft * Mathf.Max(nbDoublonLeft - 1, 0);
        return baseDuration + _normalTimerPerDoublonLeft * nbDoublonLeft;
    }

    /// <summary>
    /// Unlimited flip unic duration: grows with the doublons left, shrinks with the flips per unic.
    /// </summary>
    public float GetUnlimitedFlipCurveTimer(int nbFlipPerUnic, int nbDoublonLeft)
    {
        // With base 10, 0.5 per doublon, 6 doublons and 2 flips per unic, the result is 13 / 2 =
        // 6.5. With 5 flips it is 2.6, raised to the minimum of 3. Max(1, ...) keeps zero or
        // negative flip counts from dividing by zero or less.
        float timer = (_unlimitedFlipTimerBase + _unlimitedFlipTimerPerDoublonLeft * nbDoublonLeft) / Mathf.Max(1, nbFlipPerUnic);
        return Mathf.Max(_unlimitedFlipTimerMin, timer);
    }

    public float GetUnlimitedFlipAddDurationOnFlip(int nbFlipPerUnic)
    {
        // The added time is shared among the flips per unic: 6 seconds with 2 flips gives 3 each.
        // A count of 0 or less counts as 1.
        return _unlimitedFlipAddDurationOnFlip / Mathf.Max(1, nbFlipPerUnic);
    }

    public float GetXpToCoinRate(int levelIndex, GameModeEnum gameMode)
    {
        // Any level index past the last config uses the last one, and a negative index uses the
        // first.
        LevelConfig levelConfig = LevelConfigs[Mathf.Clamp(levelIndex, 0, LevelConfigs.Count - 1)];
        // Normal, and any mode not listed, uses the base XPToCoinRate.
        switch (gameMode)
        {
            case GameModeEnum.UnlimitedFlip:
                return levelConfig.UnlimitedFlip_XPToCoinRate;
            case GameModeEnum.UnlimitedTime:
                return levelConfig.UnlimitedTime_XPToCoinRate;
            default:
                return levelConfig.XPToCoinRate;
        }
    }

    /// <summary>
    /// Price of the next pack, from the number of packs already bought; the last config repeats.
    /// </summary>
    public void GetPackPriceInWoodAndGold(out int nbWood, out int nbGold)
    {
        // The wood and gold price follows the count of normal packs bought, through the clamped
        // lookup in GetPerPackBoughtConfig.
        PerPackBoughtConfig config = GetPerPackBoughtConfig(UserDataManager.GameCompletion.NbNormalPatternPackBought);
        nbWood = config.NbWoodPerPack;
        nbGold = config.NbGoldPerPack;
    }

    public int GetPackPriceInCoin()
    {
        // The coin price looks up its config with NbNormalPatternPackBoughtWithCoin, not with the
        // count used for the wood and gold price.
        return GetPerPackBoughtConfig(UserDataManager.GameCompletion.NbNormalPatternPackBoughtWithCoin).NbCoinPerPack;
    }

    public int GetAccelerateChestPriceInCoin(VirtualMoneyTypeEnum chestType, int nbMinutesLeft)
    {
        // Any chest type other than Gold is charged at the wood rate.
        int coinPerMinute = chestType == VirtualMoneyTypeEnum.Gold ? _accelerateGoldChestCoinPerMinute : _accelerateWoodChestCoinPerMinute;
        // The +1 charges a started minute in full. With 9 minutes left at 2 coins a minute, the
        // price is 20, and with 0 minutes it is 2. Max keeps the price at 1 or more even for a
        // zero rate or a negative count.
        return Mathf.Max(1, (nbMinutesLeft + 1) * coinPerMinute);
    }

    public int GetMinDeckItemToPlay(GameModeEnum gameMode)
    {
        switch (gameMode)
        {
            case GameModeEnum.UnlimitedFlip:
                return NbMinDeckItemToPlayUnlimitedFlip;
            case GameModeEnum.UnlimitedTime:
                return NbMinDeckItemToPlayUnlimitedTime;
            default:
                // The normal mode, and any mode not listed, needs a single deck item.
                return 1;
        }
    }

    /// <summary>
    /// Gifts for completing the level at this index; none past the configured levels.
    /// </summary>
    public List<VirtualMoneyPayout> GetLevelCompleteGifts(int levelIndex)
    {
        // An index outside the configured levels gets a new empty list. An index inside gets that
        // level's own list.
        if (levelIndex < 0 || levelIndex >= _levelCompleteGifts.Count) return new List<VirtualMoneyPayout>();
        return _levelCompleteGifts[levelIndex].Gifts;
    }

    private PerPackBoughtConfig GetPerPackBoughtConfig(int nbPackBought)
    {
        // Counts are clamped to the list. With 3 configs, 5 packs bought reads index 2, and a
        // negative count reads index 0.
        return PerPackBoughtConfigs[Mathf.Clamp(nbPackBought, 0, PerPackBoughtConfigs.Count - 1)];
    }
}

/// <summary>
/// Marking the class Serializable lets Unity save each level's gift list inside the config asset
/// and show it in the inspector.
/// </summary>
[System.Serializable]
public class LevelCompleteGiftsConfig
{
    /// <summary>
    /// The public field is what Unity serializes; it holds the gifts for one level.
    /// </summary>
    public List<VirtualMoneyPayout> Gifts = new List<VirtualMoneyPayout>();
}
