/*
 * Holds a player's saved progress and applies every change to it. It covers currencies, boosters,
 * tokens, owned packs, shard collection, chests, gifts and deck slots. Purchases, gifts, tutorial
 * rewards and in-app payouts are turned into a CompletionOffset and applied in one place,
 * ApplyCompletionOffset; direct consumers adjust a single stock. Almost every Transac method
 * finishes with UserDataManager.SaveGameCompletion, so each accepted change is saved right away.
 * InitializeOnLoad must run after deserialization: it fills in missing sub-collections, restores
 * their timing data and builds the runtime list of owned patterns used by GetRandomOwnedPatternSO.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;

[Serializable]
public class GameCompletion
{
    /// <summary>
    /// The sub-collections below are public fields so they are serialized with the rest of the
    /// object; InitializeOnLoad replaces any that come back null.
    /// </summary>
    public LevelCollection LevelCollection;
    public Tutorial Tuto;
    public GiftCollection GiftCollection;
    public SkipperStock SkipperStock;
    public ChestCollection ChestCollection;
    public ShardCollection ShardCollection;
    public GameModeTokenCollection GameModeTokenCollection;

    /// <summary>
    /// Runtime-only flat list of every pattern from every owned pack, shuffled; it is not saved and
    /// is rebuilt by UpdateOwnedPatternSOList after load and whenever a pack is added.
    /// </summary>
    [NonSerialized] private List<PatternSO> _ownedPatternSOList;
    /// <summary>
    /// Ever-growing pick counter for _ownedPatternSOList; it is wrapped with modulo when read, so
    /// it can keep growing past the list size.
    /// </summary>
    [NonSerialized] private int _lastOwnedPatternSOPicked;

    //----------------
    // Read-Only data
    //----------------
    public int CoinStock { get; private set; }
    /// <summary>
    /// Free pack-buy tokens; when at least one is held, AttemptTransacBuyPatternPack spends a token
    /// instead of the coin price.
    /// </summary>
    public int PatternPackTokenStock { get; private set; }
    public int TimeFreezeBoostStock { get; private set; }
    public int HintBoostStock { get; private set; }
    public int UnicBombBoostStock { get; private set; }
    public int FlipBunchBoostStock { get; private set; }
    public int WoodStock { get; private set; }
    public int GoldStock { get; private set; }

    /// <summary>
    /// Zero-based index of the highest unlocked deck slot, so 0 means one slot is open.
    /// </summary>
    public int UnlockedDeckSlotIndex { get; private set; }
    public List<string> SavedOwnedPatternPackIds { get; private set; } // Warning: When using players existing or new Pattern Packs in-game, use their accessors, instead of direct access of this list

    // In-game Stats counters
    public int NbNormalPatternPackBought { get; private set; }
    /// <summary>
    /// Counts only Wood, WoodAndGold and Gold packs paid with coins instead of a token; Special
    /// packs never change either counter.
    /// </summary>
    public int NbNormalPatternPackBoughtWithCoin { get; private set; }

    // IAP
    public bool UserHasPayAtLeastOnce { get; private set; }

    // Rating
    public bool UserHasBeenAskedForRating { get; private set; }

    // Allow Notifications
    public bool UserHasBeenAskedToAllowNotifications { get; private set; }

    //----------
    // Lifespan
    //----------

    public GameCompletion()
    {
        // The starter pack is owned from the start, so a new profile always has patterns to play.
        var starterPatternPackId = ScriptableObjectsManager.PatternPackLibrary.GetStarterPatternPackID();

        SavedOwnedPatternPackIds = new List<string> { starterPatternPackId };

        NbNormalPatternPackBought = 0;
        NbNormalPatternPackBoughtWithCoin = 0;
        LevelCollection = new LevelCollection();
        UnlockedDeckSlotIndex = 0;
        CoinStock = 0;
        // New players start with twice the Wood and Gold that the first PerPackBoughtConfigs entry
        // grants per pack; the config must have at least one entry or this indexing throws.
        WoodStock = ScriptableObjectsManager.GameConfig.PerPackBoughtConfigs[0].NbWoodPerPack * 2;
        GoldStock = ScriptableObjectsManager.GameConfig.PerPackBoughtConfigs[0].NbGoldPerPack * 2;
        // One starting token lets the first Wood, WoodAndGold or Gold pack be bought without
        // paying its coin price.
        PatternPackTokenStock = 1;
        Tuto = new Tutorial();
        SkipperStock = new SkipperStock();
        ChestCollection = new ChestCollection();
        GiftCollection = new GiftCollection();
        GiftCollection.AddGift(new PatternPackGift(starterPatternPackId)); // Add the unlock gift for the starter pattern pack (that were unlocked by default)
        ShardCollection = new ShardCollection();
        GameModeTokenCollection = new GameModeTokenCollection();
        UserHasPayAtLeastOnce = false;
        UserHasBeenAskedForRating = false;
        UserHasBeenAskedToAllowNotifications = false;
    }

    /// <summary>
    /// Call once right after the saved object is loaded; the three date-time arguments carry timing
    /// state that the sub-collections need restored.
    /// </summary>
    public void InitializeOnLoad(
        SkipperStockDateTimes skipperStockDateTimes,
        GameModeTokenDateTimes gameModeDateTimes,
        ChestDateTimes chestDateTimes)
    {
        // Each sub-collection that exists gets its timing data; one missing from the save is
        // replaced by a fresh default instance, which skips the timing data entirely.
        if (SkipperStock != null)
        {
            SkipperStock.InitializeOnLoad(skipperStockDateTimes);
        }
        else
        {
            SkipperStock = new SkipperStock();
        }

        if (GameModeTokenCollection != null)
        {
            GameModeTokenCollection.InitializeOnLoad(gameModeDateTimes);
        }
        else
        {
            GameModeTokenCollection = new GameModeTokenCollection();
        }

        if (ChestCollection != null)
        {
            ChestCollection.InitializeOnLoad(chestDateTimes);
        }
        else
        {
            ChestCollection = new ChestCollection();
        }

        // GiftCollection takes no load-time data, so it is only recreated when absent.
        if (GiftCollection == null)
        {
            GiftCollection = new GiftCollection();
        }

        // The global rank is not read back from the save; it is recomputed from the loaded levels
        // here.
        if (LevelCollection != null)
        {
            LevelCollection.CalculateGlobalRank();
        }
        else
        {
            LevelCollection = new LevelCollection();
        }

        // Must run last, after the owned pack IDs are loaded, so GetRandomOwnedPatternSO has a
        // list to draw from.
        UpdateOwnedPatternSOList();
    }

    //----------------------
    // Main Virtual Moneys
    //----------------------

    public bool HasEnoughVirtualMoney(VirtualMoneyTypeEnum moneyType, int amount)
    {
        // Unknown money types report false, so callers treat them as unaffordable.
        switch (moneyType)
        {
            case VirtualMoneyTypeEnum.Wood:
                return WoodStock >= amount;
            case VirtualMoneyTypeEnum.Gold:
                return GoldStock >= amount;
            case VirtualMoneyTypeEnum.Coin:
                return CoinStock >= amount;
            default:
                return false;
        }
    }

    //---------------
    // Pack Shards
    //---------------

    public List<PatternPackSO> GetXRandomPackToDiscover(int nb, PackToDiscoverFilterEnum collectionFilter = PackToDiscoverFilterEnum.OneOfEach)
    {
        // Returns up to nb distinct packs the player does not own, has not completed through
        // shards and is not currently collecting; it can return fewer than nb, or none, when the
        // pool runs short.
        var packList = new List<PatternPackSO>();
        var availablePackSoList = new List<PatternPackSO>();
        foreach (var pack in ScriptableObjectsManager.PatternPackLibrary.Packs)
        {
            // This eligibility filter is repeated in MysteriousPackCounter; both must change
            // together or the counter and the offered packs will disagree.
            if (!pack.IsObsolete && pack.UnlockableWithShard && !SavedOwnedPatternPackIds.Contains(pack.ID) &&
                !ShardCollection.UnlockedPatternPackIDs.Contains(pack.ID) &&
                !ShardCollection.CollectingPatternPacks.Exists(e => e.PatternPackID == pack.ID))
            {
                availablePackSoList.Add(pack);
            }
        }

        var availableWoodPacks = availablePackSoList.FindAll(e => e.PackType == PackTypeEnum.Wood);
        var availableWoodAndGoldPacks = availablePackSoList.FindAll(e => e.PackType == PackTypeEnum.WoodAndGold);
        var availableGoldPacks = availablePackSoList.FindAll(e => e.PackType == PackTypeEnum.Gold);

        switch (collectionFilter)
        {
            // OneOfEach tries to mix pack types before filling the rest at random. Example with nb
            // = 4, two Gold and three Wood packs: Gold, Wood, Gold are picked (nb 4→1), the loop
            // stops at nb = 1, then one random pack is inserted at index 0, giving four packs.
            case PackToDiscoverFilterEnum.OneOfEach:
               {
                    // Each of these flags is 1 while its type still has candidates; their sum says
                    // how many types remain to rotate between.
                    int nbWood = availableWoodPacks.Count > 0 ? 1 : 0;
                    int nbGold = availableGoldPacks.Count > 0 ? 1 : 0;
                    int nbWoodAndGold = availableWoodAndGoldPacks.Count > 0 ? 1 : 0;
                    int count = nbWood + nbGold + nbWoodAndGold;

                    int i = 0;
                    // Rotation runs only while at least two types remain and more than one slot is
                    // left; the last slot is kept for the random front pick below.
                    while (count > 1 && nb > 1)
                    {
                        // i cycles 0, 1, 2 for Gold, WoodAndGold, Wood; a type with no candidates
                        // left just skips its turn.
                        switch (i)
                        {
                            case 0:
                                if (nbGold == 1)
                                {
                                    PatternPackSO pack = MathHelper.RandomElementFromList(availableGoldPacks);
                                    packList.Add(pack);
                                    nb--;
                                    // The pick is removed from both the whole pool and its type
                                    // list so it cannot be picked again.
                                    availablePackSoList.Remove(pack);
                                    availableGoldPacks.Remove(pack);
                                    nbGold = availableGoldPacks.Count > 0 ? 1 : 0;
                                }
                                break;
                            case 1:
                                if (nbWoodAndGold == 1)
                                {
                                    PatternPackSO pack = MathHelper.RandomElementFromList(availableWoodAndGoldPacks);
                                    packList.Add(pack);
                                    nb--;
                                    availablePackSoList.Remove(pack);
                                    availableWoodAndGoldPacks.Remove(pack);
                                    nbWoodAndGold = availableWoodAndGoldPacks.Count > 0 ? 1 : 0;
                                }
                                break;
                            case 2:
                                if (nbWood == 1)
                                {
                                    PatternPackSO pack = MathHelper.RandomElementFromList(availableWoodPacks);
                                    packList.Add(pack);
                                    nb--;
                                    availablePackSoList.Remove(pack);
                                    availableWoodPacks.Remove(pack);
                                    nbWood = availableWoodPacks.Count > 0 ? 1 : 0;
                                }
                                break;
                        }

                        i++;
                        i %= 3;
                        count = nbWood + nbGold + nbWoodAndGold;
                    }

                    // The final pick comes from the whole pool and is put first in the result
                    // rather than appended.
                    if (availablePackSoList.Count > 0)
                    {
                        PatternPackSO pack = MathHelper.RandomElementFromList(availablePackSoList);
                        packList.Insert(0, pack);
                        nb--;
                        availablePackSoList.Remove(pack);
                    }
                }
                break;

            // Single-type filters draw only from one type; a filter value not matched below leaves
            // the list empty.
            default:
                {
                    var availableFilteredPacks = new List<PatternPackSO>();

                    switch (collectionFilter)
                    {
                        case PackToDiscoverFilterEnum.Wood_Only:
                            availableFilteredPacks = availableWoodPacks;
                            break;
                        case PackToDiscoverFilterEnum.Gold_Only:
                            availableFilteredPacks = availableGoldPacks;
                            break;
                        case PackToDiscoverFilterEnum.WoodAndGold_Only:
                            availableFilteredPacks = availableWoodAndGoldPacks;
                            break;
                    }

                    // As in OneOfEach, one slot is held back for the front pick.
                    while (availableFilteredPacks.Count > 0 && nb > 1)
                    {
                        PatternPackSO pack = MathHelper.RandomElementFromList(availableFilteredPacks);
                        packList.Add(pack);
                        nb--;
                        availablePackSoList.Remove(pack);
                        availableFilteredPacks.Remove(pack);
                    }

                    // The front pick uses only the filtered type; if it is empty, one slot is
                    // still consumed, so with nb = 3 and a single Wood pack the result holds that
                    // pack plus one pack of any type.
                    if (availableFilteredPacks.Count > 0)
                    {
                        PatternPackSO pack = MathHelper.RandomElementFromList(availableFilteredPacks);
                        packList.Insert(0, pack);
                        nb--;
                        availablePackSoList.Remove(pack);
                        availableFilteredPacks.Remove(pack);
                    }
                    else
                    {
                        nb--;
                    }
                }
                break;
        }

        // Any slots still left are filled from packs of any remaining type, appended at the end.
        while (availablePackSoList.Count > 0 && nb > 0)
        {
            PatternPackSO pack = MathHelper.RandomElementFromList(availablePackSoList);
            packList.Add(pack);
            nb--;
            availablePackSoList.Remove(pack);
        }

        return packList;
    }

    /// <summary>
    /// Number of packs completed through shards, taken from ShardCollection.UnlockedPatternPackIDs.
    /// </summary>
    public int CollectedPackCounter => ShardCollection.UnlockedPatternPackIDs.Count;
    public int CollectingPackCounter => ShardCollection.CollectingPatternPacks.Count;
    /// <summary>
    /// Counts the same eligible packs that GetXRandomPackToDiscover draws from.
    /// </summary>
    public int MysteriousPackCounter
    {
        get
        {
            var count = 0;
            foreach (var pack in ScriptableObjectsManager.PatternPackLibrary.Packs)
            {
                if(!pack.IsObsolete && pack.UnlockableWithShard && !SavedOwnedPatternPackIds.Contains(pack.ID) && 
                    !ShardCollection.UnlockedPatternPackIDs.Contains(pack.ID) &&
                    !ShardCollection.CollectingPatternPacks.Exists(e => e.PatternPackID == pack.ID))
                {
                    count++;
                }
            }
            return count;
        }
    }

    public List<CollectedShard> GetNextAvailableGiftShardsInMostAdvancedPack(int nb = 1)
    {
        // The collecting pack with the most collected shards wins; OrderByDescending is stable, so
        // on a tie the earlier entry in CollectingPatternPacks is taken.
        var collectingPack = ShardCollection.CollectingPatternPacks.OrderByDescending(e => e.CollectedShardIndexes.Count).FirstOrDefault();
        if(collectingPack != null)
        {
            return GetXRandomNonCollectedShardInCollectingPack(collectingPack, nb);
        }

        // With no pack being collected, an empty list is returned rather than null.
        return new List<CollectedShard>();
    }

    public CollectedShard GetNextAvailableGiftShardInPack(string patternPackID)
    {
        CollectedShard collectedShard = null;
        // SingleOrDefault throws if two collecting entries share an ID, so CollectingPatternPacks
        // must hold at most one entry per pack.
        var collectingPack = ShardCollection.CollectingPatternPacks.SingleOrDefault(e => e.PatternPackID == patternPackID);
        if (collectingPack != null)
        {
            // May return null when the pack is not being collected or has no uncollected index
            // left.
            var list = GetXRandomNonCollectedShardInCollectingPack(collectingPack, 1);
            if (list.Count > 0)
            {
                collectedShard = list[0];
            }
        }


        return collectedShard;
    }

    /// <summary>
    /// Shard indexes map one-to-one to pattern indexes, 0 to Patterns.Count - 1. Returns up to
    /// nbShard distinct uncollected indexes for the given pack; a null pack gives an empty list.
    /// </summary>
    private List<CollectedShard> GetXRandomNonCollectedShardInCollectingPack(CollectingPatternPack collectingPack, int nbShard)
    {
        var collectedShardList = new List<CollectedShard>();
        if (collectingPack != null)
        {
            // Get the full list of Shard indexes in this pattern pack
            var nbPattern = ScriptableObjectsManager.PatternPackLibrary.Get(collectingPack.PatternPackID).Patterns.Count;
            var possibleFlaggableShardIndexes = new List<int>();
            for (var i = 0; i < nbPattern; i++)
            {
                if (!collectingPack.CollectedShardIndexes.Contains(i))
                {
                    possibleFlaggableShardIndexes.Add(i);
                }
            }

            // Get X non-collected shards in the currently collecting packs
            while (possibleFlaggableShardIndexes.Count > 0 && nbShard > 0)
            {
                // Random.Range with ints excludes the upper bound, so any candidate index can be
                // drawn; removing it afterwards prevents duplicates.
                var shardIndex = possibleFlaggableShardIndexes[UnityEngine.Random.Range(0, possibleFlaggableShardIndexes.Count)];
                collectedShardList.Add(new CollectedShard(collectingPack.PatternPackID, shardIndex));
                possibleFlaggableShardIndexes.Remove(shardIndex);
                nbShard--;
            }
        }

        return collectedShardList;
    }

    /// <summary>
    /// Unlike GetXRandomPackToDiscover, packs already being collected stay eligible here; a random
    /// eligible pack is picked, then one of its uncollected shard indexes.
    /// </summary>
    public CollectedShard GetNextAvailableGiftShard()
    {
        CollectedShard collectedShard = null;
        var possiblePacks = new List<string>();
        foreach(var packSO in ScriptableObjectsManager.PatternPackLibrary.Packs)
        {
            if (!packSO.IsObsolete && packSO.UnlockableWithShard &&
                !SavedOwnedPatternPackIds.Contains(packSO.ID) &&
                !ShardCollection.UnlockedPatternPackIDs.Contains(packSO.ID))
            {
                possiblePacks.Add(packSO.ID);
            }
        }

        if (possiblePacks.Count > 0)
        {
            var randomPackID = MathHelper.RandomElementFromList(possiblePacks);
            var nbPattern = ScriptableObjectsManager.PatternPackLibrary.Get(randomPackID).Patterns.Count;

            // For a pack not yet being collected every index is a candidate; otherwise only the
            // indexes not yet collected are.
            var existingCollectingPack = ShardCollection.CollectingPatternPacks.SingleOrDefault(e => e.PatternPackID == randomPackID);

            var possibleFlaggableShardIndexes = new List<int>();
            for (var i = 0; i < nbPattern; i++)
            {
                if (existingCollectingPack != null)
                {
                    if (!existingCollectingPack.CollectedShardIndexes.Contains(i))
                    {
                        possibleFlaggableShardIndexes.Add(i);
                    }
                }
                else
                {
                    possibleFlaggableShardIndexes.Add(i);
                }
            }

            // Returns null when no pack is eligible or the chosen pack has no free index; only the
            // second case is logged.
            if (possibleFlaggableShardIndexes.Count > 0)
            {
                var shardIndex = possibleFlaggableShardIndexes[UnityEngine.Random.Range(0, possibleFlaggableShardIndexes.Count)];
                collectedShard = new CollectedShard(randomPackID, shardIndex);
            }
            else
            {
                DebugHelper.Log($"ERROR: a Pattern Pack (ID:{ randomPackID }) is Available for Dropping shards, but none of its inner pattern is available ?!?");
            }
        }

        return collectedShard;
    }

    //-----------
    // Boosters
    //-----------
    private bool WillExceedMaximum(CompletionOffset completionOffset)
    {
        // Each booster is checked on its own against the same cap; tokens and currencies are not
        // capped here.
        var maxBoosters = ScriptableObjectsManager.Settings.MaximumNbBoostersAllowed;

        // Example: cap 5, 4 hints held and an offset of +2 gives 6 > 5, so the whole offset is
        // refused.
        if (TimeFreezeBoostStock + completionOffset.TimeFreezeBoostOffset > maxBoosters)
        {
            return true;
        }

        if (HintBoostStock + completionOffset.HintBoostOffset > maxBoosters)
        {
            return true;
        }

        if (UnicBombBoostStock + completionOffset.UnicBombBoostOffset > maxBoosters)
        {
            return true;
        }

        if (FlipBunchBoostStock + completionOffset.FlipBunchBoostOffset > maxBoosters)
        {
            return true;
        }

        return false;
    }

    private void UpdateOwnedPatternSOList()
    {
        // The list is created on first use; the pick counter is reset only then, not on later
        // rebuilds.
        if (_ownedPatternSOList == null)
        {
            _ownedPatternSOList = new List<PatternSO>();
            _lastOwnedPatternSOPicked = 0;
        }

        // The list is fully rebuilt rather than appended to, so removed or changed packs never
        // linger.
        _ownedPatternSOList.Clear();

        // Owned pack IDs are read through UserDataManager.GameCompletion.
        var currentOwnedPatternPackIdList = UserDataManager.GameCompletion.SavedOwnedPatternPackIds;
        foreach (var patternPackId in currentOwnedPatternPackIdList)
        {
            // PatternPackLibrary.Get must resolve every saved ID, since its Patterns are read
            // directly.
            _ownedPatternSOList.AddRange(ScriptableObjectsManager.PatternPackLibrary.Get(patternPackId).Patterns);
        }
        // Shuffling once here, combined with the wrapping counter in GetRandomOwnedPatternSO,
        // gives a random order that repeats each pattern only after all others have been picked.
        MathHelper.ShuffleList(_ownedPatternSOList);
    }

    // Picks the next pattern from the shuffled list of owned patterns
    public PatternSO GetRandomOwnedPatternSO()
    {
        // Returns null when no patterns are owned; the list must already exist, which
        // InitializeOnLoad guarantees.
        if (_ownedPatternSOList.Count > 0)
        {
            // Example: 10 patterns and a counter at 12 pick index 2, and the counter moves to 13.
            int pickedIndex = _lastOwnedPatternSOPicked++;
            pickedIndex %= _ownedPatternSOList.Count;
            return _ownedPatternSOList[pickedIndex];
        }

        return null;
    }

    //-------
    // Decks
    //-------

    public bool HasLockedSlot()
    {
        // Example: with 4 slots, index 2 means slot 3 is still locked (2 + 1 < 4), while index 3
        // means none is.
        return UnlockedDeckSlotIndex + 1 < ScriptableObjectsManager.Settings.NbSlotInDeck;
    }

    // Use this versions to enable or disable the free pattern pack after 1st and 2nd slot
    private void UnlockNextSlot(bool forceGiveFreePatternPackToken)
    {
        // Nothing changes unless a locked slot remains and LevelCollection.AttemptUnlockLevel
        // accepts the next index.
        if (HasLockedSlot())
        {
            if (LevelCollection.AttemptUnlockLevel(UnlockedDeckSlotIndex + 1))
            {
                // Unlocking a slot resets the daily unlimited-flip gift counter.
                UserDataManager.Dailies.UnlimitedFlipTokenGiftCounter = 0;
                UnlockedDeckSlotIndex++;

                // Slots 2 and 3 always grant a pack token; other slots only do so when forced.
                if (forceGiveFreePatternPackToken ||
                    UnlockedDeckSlotIndex == 2 || UnlockedDeckSlotIndex == 3)
                {
                    PatternPackTokenStock++;
                }

                // Logs a Unlock Slot event (with its index)
                AnalyticsManager.LogEvent("unlock_slot", "slotIndex", UnlockedDeckSlotIndex);
            }
        }
        else
        {
            DebugHelper.Log($"IGNORED ERROR: no more Deck slot to Unlock");
        }
    }

    // Applies all the offsets this struct contains
    private void ApplyCompletionOffset(CompletionOffset offset)
    {
        // Chests by level completions
        ChestCollection.FillChests(offset.WoodInChestOffset, offset.GoldInChestOffset);

        // Stocks
        WoodStock += offset.WoodOffset;
        GoldStock += offset.GoldOffset;

        CoinStock += offset.CoinOffset;

        // Boosters
        TimeFreezeBoostStock += offset.TimeFreezeBoostOffset;
        HintBoostStock += offset.HintBoostOffset;
        UnicBombBoostStock += offset.UnicBombBoostOffset;
        FlipBunchBoostStock += offset.FlipBunchBoostOffset;

        // GameModeTokens
        GameModeTokenCollection.OffsetTokenStock(GameModeTokenEnum.UnlimitedTime, offset.UnlimitedTimeOffset);
        GameModeTokenCollection.OffsetTokenStock(GameModeTokenEnum.UnlimitedFlip, offset.UnlimitedFlipOffset);

        // Unlocked slot if gift has one
        if (offset.UnlockDeckSlot)
        {
            // Gift-driven unlocks pass false, so only slots 2 and 3 give a token.
            UnlockNextSlot(false);
        }

        // Unlocked pattern pack
        if (!string.IsNullOrEmpty(offset.PatternPackID))
        {
            // Adding an already owned pack is ignored, so the pattern list rebuild and the
            // achievement check only run for real gains.
            if (!SavedOwnedPatternPackIds.Contains(offset.PatternPackID))
            {
                SavedOwnedPatternPackIds.Add(offset.PatternPackID);
                UpdateOwnedPatternSOList();

                AchievementsManager.CheckCollectingPatternPacksAchievements(SavedOwnedPatternPackIds.Count);
            }
        }

        // Pattern Pack Shard
        var collectedShard = offset.PatternPackShard;
        // A shard counts only while its pack is neither owned nor completed; duplicates within a
        // collecting pack are dropped silently.
        if (collectedShard != null)
        {
            if (!string.IsNullOrEmpty(collectedShard.PatternPackID))
            {
                if (!SavedOwnedPatternPackIds.Contains(collectedShard.PatternPackID) &&
                    !ShardCollection.UnlockedPatternPackIDs.Contains(collectedShard.PatternPackID))
                {
                    // SingleOrDefault relies on one collecting entry per pack, which this method
                    // keeps by only adding an entry when none exists.
                    var collectingPack = ShardCollection.CollectingPatternPacks.SingleOrDefault(e => e.PatternPackID == collectedShard.PatternPackID);
                    if (collectingPack != null)
                    {
                        if (!collectingPack.CollectedShardIndexes.Contains(collectedShard.ShardIndex))
                        {
                            // The incoming shard completes the pack when the collected count
                            // already equals patterns minus one. Example: 6 patterns, 5 collected
                            // and a new index gives 5 >= 5, so the pack moves to
                            // UnlockedPatternPackIDs and its collecting entry is removed.
                            if(collectingPack.CollectedShardIndexes.Count >= ScriptableObjectsManager.PatternPackLibrary.Get(collectedShard.PatternPackID).Patterns.Count - 1)
                            {
                                ShardCollection.UnlockedPatternPackIDs.Add(collectedShard.PatternPackID);
                                ShardCollection.CollectingPatternPacks.Remove(collectingPack);
                            }
                            else
                            {
                                collectingPack.CollectedShardIndexes.Add(collectedShard.ShardIndex);
                            }
                        }
                    }
                    else
                    {
                        // The first shard of a pack starts a new collecting entry holding that
                        // index.
                        ShardCollection.CollectingPatternPacks.Add(new CollectingPatternPack(collectedShard.PatternPackID, collectedShard.ShardIndex));
                    }
                }
                else
                {
                    DebugHelper.Log("IGNORED ERROR: Pattern Pack Shard, or Whole Pattern Pack already collected");  // Should never append ? cf ItemCard.IsUnlockable
                }
            }
            else
            {
                DebugHelper.Log("IGNORED ERROR: Pattern Pack Shard ID is null, probably because a Choseable Pattern Pack Gift could not be opened (no more Pack To Discover?!)");
            }
        }
    }

    // Attempts to open Chests, then containing-Wood or Gold will be added to their main stock
    public void TransacOpenChests(bool openWoodChest, bool openGoldChest)
    {
        // Chest contents are added to stock before EmptyChests clears them; reversing the order
        // would add zero.
        if (openWoodChest)
        {
            WoodStock += ChestCollection.NbWoodInChest;
        }

        if (openGoldChest)
        {
            GoldStock += ChestCollection.NbGoldInChest;
        }

        ChestCollection.EmptyChests(openWoodChest, openGoldChest);

        // Saved before the analytics event, so the progress is stored even if logging fails.
        UserDataManager.SaveGameCompletion();

        var type = "";
        // When both chests are opened, the event is logged as "wood" only.
        if (openWoodChest)
        {
            type = "wood";
        }
        else if (openGoldChest)
        {
            type = "gold";
        }
        else
        {
            type = "unknown !!!";
        }

        AnalyticsManager.LogEvent("open_chest", "type", type);
    }

    public void TransacUpdateShardGiftWhenPlayerHasChosen(IGift gift, CollectedShard collectedShard)
    {
        // Only records the player's shard choice on the gift and saves; nothing is granted until
        // the gift is popped.
        GiftCollection.UpdateShardGiftWhenPlayerHasChosen(gift, collectedShard);
        UserDataManager.SaveGameCompletion();
    }

    // Will remove the awaiting gift "popped" by the player, by applying all of its directives
    public void TransacPopGift()
    {
        // Every part of the awaiting gift adds into one shared offset, so several parts touching
        // the same stock sum before they are applied.
        var offset = new CompletionOffset();

        // The gift is read and applied before PopGift removes it; popping first would lose its
        // contents.
        var gift = GiftCollection.GetAwaitingGift();
        foreach (var giftPart in gift.GiftParts)
        {
            giftPart.UpdateCompletionOffset(offset);
        }

        // Update the Completion data with the new gift contents
        ApplyCompletionOffset(offset);

        // Remove it from the Awaiting Gift queue
        GiftCollection.PopGift();

        UserDataManager.SaveGameCompletion();
    }

    // Closes the Current Play by this player. Updates many collections as levels, boosters, etc (according to the outcome)
    // Returns the number of Coins added
    public int TransacEndOfNormalGame(float xp, float totalCoinGain, List<IGift> gifts)
    {
        // Move tutorial to next step
        Tuto.MoveToNextStep();

        // Closes the Current Game by this player. Updates Level and Game Mode Completion quotas
        int nbCoinPicked = LevelCollection.IncreaseCurrentDeckGameCounter(xp, totalCoinGain);
        // The coins to add come from LevelCollection, which computes them from the XP and coin
        // gain passed in; that same amount is returned to the caller.
        CoinStock += nbCoinPicked;

        // Add up to 3 gifts gained on result page (can be null if nothing is to be added)
        GiftCollection.AddGifts(gifts);

        UserDataManager.SaveGameCompletion();

        return nbCoinPicked;
    }

    // Same as above for Token Game Mode
    public int TransacEndOfTokenGame(GameModeEnum tokenGameMode, float coinGain, List<IGift> gifts)
    {
        // Token games skip the tutorial step and pass no XP; coins are computed by the token-game
        // counter instead.
        int nbCoinPicked = LevelCollection.IncreaseCurrentDeckTokenGameCounter(tokenGameMode, coinGain);
        CoinStock += nbCoinPicked;

        // Add up to 3 gifts gained on result page (can be null if nothing is to be added)
        GiftCollection.AddGifts(gifts);

        UserDataManager.SaveGameCompletion();

        return nbCoinPicked;
    }

    // Gives to the user non-used tutorial Boosters. Only Boosters, no other directive should be handle here
    public void TansacGiveTutoBoosters()
    {
        // The HasGivenFreeBoosters flag makes this one-shot; repeated calls do nothing once it is
        // set.
        if (!Tuto.HasGivenFreeBoosters)
        {
            var offset = new CompletionOffset();
            // Quantities of the same booster type add up, so two config entries of +1 hint give
            // +2.
            foreach (var freeBoosterDirective in ScriptableObjectsManager.GameConfig.TutorialFreeBoosters)
            {
                switch (freeBoosterDirective.PayoutType)
                {
                    case VirtualMoneyPayoutType.Booster_TimeFreeze:
                        offset.TimeFreezeBoostOffset += freeBoosterDirective.Quantity;
                        break;
                    case VirtualMoneyPayoutType.Booster_Hint:
                        offset.HintBoostOffset += freeBoosterDirective.Quantity;
                        break;
                    case VirtualMoneyPayoutType.Booster_UnicBomb:
                        offset.UnicBombBoostOffset += freeBoosterDirective.Quantity;
                        break;
                    case VirtualMoneyPayoutType.Booster_FlipBunch:
                        offset.FlipBunchBoostOffset += freeBoosterDirective.Quantity;
                        break;
                    // Non-booster entries are only logged and contribute nothing to the offset.
                    default:
                        DebugHelper.Log($"ERROR: ScriptableObjectsManager.GameConfig.TutorialFreeBoosters is not correctly configured, it's trying to give something that is NOT a booster");
                        break;
                }
            }
            // Unlike store purchases, these tutorial boosters are applied without the
            // WillExceedMaximum cap check.
            ApplyCompletionOffset(offset);

            Tuto.HasGivenFreeBoosters = true;

            UserDataManager.SaveGameCompletion();
        }
    }

    //---------------
    // Buy in Stores
    //---------------

    public void TransacUserHasBeenAskedForRating()
    {
        // The flag is saved only on the first change, avoiding a save on each later call.
        if (!UserHasBeenAskedForRating)
        {
            UserHasBeenAskedForRating = true;
            UserDataManager.SaveGameCompletion();
        }
    }

    public void TransacUserHasBeenAskedToAllowNotifications()
    {
        if (!UserHasBeenAskedToAllowNotifications)
        {
            UserHasBeenAskedToAllowNotifications = true;
            UserDataManager.SaveGameCompletion();
        }
    }

    public AttemptTransacResultEnum AttemptTransacBuyPatternPack(PatternPackSO pack, int priceInWood, int priceInGold, int priceInCoin)
    {
        // The token-or-coin check and its deduction are the same in the three normal pack types;
        // only the Wood and Gold requirements differ.
        bool success = false;
        switch (pack.PackType)
        {
            case PackTypeEnum.Wood: // Only Wood Pattern Packs
                if (WoodStock >= priceInWood)
                {
                    // Example: 1 token, 0 coins, 10 Wood and a Wood price of 5 succeed; the token
                    // is spent, Wood drops to 5, and the coins and the coin counter stay
                    // unchanged.
                    if (PatternPackTokenStock > 0 || CoinStock >= priceInCoin)
                    {
                        success = true;

                        if (PatternPackTokenStock > 0)
                        {
                            PatternPackTokenStock--;
                        }
                        else
                        {
                            CoinStock -= priceInCoin;
                            NbNormalPatternPackBoughtWithCoin++;
                        }

                        NbNormalPatternPackBought++;
                        WoodStock -= priceInWood;
                        AnalyticsManager.LogEvent("buy_pattern_pack", "type", "wood");
                    }
                }
                break;

            case PackTypeEnum.WoodAndGold: // Wood and Gold Pattern Packs
                if (WoodStock >= priceInWood && GoldStock >= priceInGold)
                {
                    if (PatternPackTokenStock > 0 || CoinStock >= priceInCoin)
                    {
                        success = true;

                        if (PatternPackTokenStock > 0)
                        {
                            PatternPackTokenStock--;
                        }
                        else
                        {
                            CoinStock -= priceInCoin;
                            NbNormalPatternPackBoughtWithCoin++;
                        }

                        NbNormalPatternPackBought++;
                        WoodStock -= priceInWood;
                        GoldStock -= priceInGold;
                        AnalyticsManager.LogEvent("buy_pattern_pack", "type", "wood_and_gold");
                    }
                }
                break;

            case PackTypeEnum.Gold: // Gold Pattern Packs
                if (GoldStock >= priceInGold)
                {
                    if (PatternPackTokenStock > 0 || CoinStock >= priceInCoin)
                    {
                        success = true;

                        if (PatternPackTokenStock > 0)
                        {
                            PatternPackTokenStock--;
                        }
                        else
                        {
                            CoinStock -= priceInCoin;
                            NbNormalPatternPackBoughtWithCoin++;
                        }

                        NbNormalPatternPackBought++;
                        GoldStock -= priceInGold;
                        AnalyticsManager.LogEvent("buy_pattern_pack", "type", "gold");
                    }
                }
                break;

            // Special packs ignore the three price arguments and charge pack.SpecialPrice in
            // coins; no token is used and the pack counters are untouched.
            case PackTypeEnum.Special:  // Special Pattern Packs
                if (CoinStock >= pack.SpecialPrice)
                {
                    success = true;
                    CoinStock -= pack.SpecialPrice;
                    AnalyticsManager.LogEvent("buy_pattern_pack", "type", "special");
                }
                break;
        }

        // Pattern Pack is unlocked if purchased
        if (success)
        {
            // Paying for an already owned pack still deducts the price; only the ownership list,
            // the pattern rebuild and the achievements check are skipped.
            if (!SavedOwnedPatternPackIds.Contains(pack.ID))
            {
                SavedOwnedPatternPackIds.Add(pack.ID);
                UpdateOwnedPatternSOList();

                AchievementsManager.CheckCollectingPatternPacksAchievements(SavedOwnedPatternPackIds.Count);
            }
            // A pack that is now owned is dropped from the shard-completed list, so it is never
            // counted as both.
            ShardCollection.UnlockedPatternPackIDs.RemoveAll(e => e == pack.ID); // Can happen if Pack was purchased (not shard)

            UserDataManager.SaveGameCompletion();

            AnalyticsManager.LogComparableEvent("pattern_pack_bought", pack.ID);
        }

        // Every failure, including an unmatched pack type, is reported as NotEnoughVirtualMoney,
        // and then nothing has changed.
        return success ? AttemptTransacResultEnum.Success : AttemptTransacResultEnum.NotEnoughVirtualMoney;
    }

    public AttemptTransacResultEnum AttemptTransacPurchaseVirtualMoneyItem(VirtualMoneyPurchaseSO virtualMoneyPurchase)
    {
        // The price is checked in the item's own currency; an unknown currency fails here through
        // HasEnoughVirtualMoney.
        if (HasEnoughVirtualMoney(virtualMoneyPurchase.VirtualMoneyType, virtualMoneyPurchase.Price))
        {
            // Prepare an offset
            var offset = new CompletionOffset();
            switch (virtualMoneyPurchase.VirtualMoneyType)
            {
                case VirtualMoneyTypeEnum.Wood:
                    // The price becomes a negative offset so the cost and the payouts are applied
                    // together in one ApplyCompletionOffset call.
                    offset.WoodOffset -= virtualMoneyPurchase.Price;
                    break;
                case VirtualMoneyTypeEnum.Gold:
                    offset.GoldOffset -= virtualMoneyPurchase.Price;
                    break;
                case VirtualMoneyTypeEnum.Coin:
                    offset.CoinOffset -= virtualMoneyPurchase.Price;
                    break;
            }

            foreach (var virtualMoneyPayout in virtualMoneyPurchase.Payouts)
            {
                // Payout types not listed here are ignored.
                switch (virtualMoneyPayout.PayoutType)
                {
                    case VirtualMoneyPayoutType.Booster_TimeFreeze:
                        offset.TimeFreezeBoostOffset += virtualMoneyPayout.Quantity;
                        break;
                    case VirtualMoneyPayoutType.Booster_Hint:
                        offset.HintBoostOffset += virtualMoneyPayout.Quantity;
                        break;
                    case VirtualMoneyPayoutType.Booster_UnicBomb:
                        offset.UnicBombBoostOffset += virtualMoneyPayout.Quantity;
                        break;
                    case VirtualMoneyPayoutType.Booster_FlipBunch:
                        offset.FlipBunchBoostOffset += virtualMoneyPayout.Quantity;
                        break;
                    case VirtualMoneyPayoutType.GameModeToken_UnlimitedTime:
                        offset.UnlimitedTimeOffset += virtualMoneyPayout.Quantity;
                        break;
                    case VirtualMoneyPayoutType.GameModeToken_UnlimitedFlip:
                        offset.UnlimitedFlipOffset += virtualMoneyPayout.Quantity;
                        break;
                }
            }

            // Check if any payout will exceed the maximum of Boosters we can have at once
            if (WillExceedMaximum(offset))
            {
                // Returning here leaves every stock unchanged, because the offset has not been
                // applied yet.
                DebugHelper.LogWarning("Maximum nb boosters exceeded");
                return AttemptTransacResultEnum.ExceedMaximum;
            }

            // Apply offsets
            ApplyCompletionOffset(offset);

            // Save data
            UserDataManager.SaveGameCompletion();

            AnalyticsManager.LogVirtualCurrencySpendEvent(
                virtualMoneyPurchase.ID,
                virtualMoneyPurchase.Price,
                virtualMoneyPurchase.VirtualMoneyType.ToString());

            return AttemptTransacResultEnum.Success;
        }

        return AttemptTransacResultEnum.NotEnoughVirtualMoney;
    }

    public void TransacProductPayout(List<PayoutDefinition> payouts)
    {
        // Prepare an offset
        var offset = new CompletionOffset();
        // Only the "coins" subtype pays anything; other subtypes are logged as errors and skipped,
        // yet the save still happens.
        foreach (PayoutDefinition p in payouts)
        {
            switch (p.subtype)
            {
                case "coins":
                    // PayoutDefinition.quantity is a double; the cast truncates, so 2.9 becomes 2
                    // coins.
                    offset.CoinOffset += (int)p.quantity;
                    break;
                default:
                    DebugHelper.LogError($"TransacProductPayout. Unknown payout subtype : {p.subtype}");
                    break;
            }
        }

        // Apply offsets
        ApplyCompletionOffset(offset);

        // Save data
        UserDataManager.SaveGameCompletion();
    }

    public void TransacUnlockUnlimitedGameMode(GameModeTokenEnum gameModeToken, bool forever)
    {
        // Skippers are refilled and data saved only when the collection reports that the unlock
        // took effect.
        if (GameModeTokenCollection.UnlockUnlimitedGameMode(gameModeToken, forever))
        {
            SkipperStock.RefillSkippers();

            UserDataManager.SaveGameCompletion();
        }
    }

    public void TransacUpgradeSkipperStockSize(int upgradeIndex)
    {
        // An upgrade that is refused changes nothing and triggers no save.
        if (SkipperStock.UpgradeSkipperStockSize(upgradeIndex))
        {
            SkipperStock.RefillSkippers();

            UserDataManager.SaveGameCompletion();
        }
    }

    //---------------
    // Level and XP
    //---------------

    public void TransacForceUnlockNextSlot()
    {
        // Forced unlocks always grant a pack token, besides the token slots 2 and 3 already give.
        UnlockNextSlot(true);

        UserDataManager.SaveGameCompletion();

        // The deck item at the current unlocked index is reset to empty and the deck is saved
        // separately from the progress data.
        UserDataManager.Deck.DeckItems[UnlockedDeckSlotIndex].SetAsEmpty();
        UserDataManager.SaveDeck();
    }

    //-------------------------
    // Achievements & Dailies
    //-------------------------

    public void TransacUserHasPayAtLeastOnce()
    {
        // Sets the analytics user property only on the first payment.
        if (!UserHasPayAtLeastOnce)
        {
            UserHasPayAtLeastOnce = true;
            UserDataManager.SaveGameCompletion();

            // User Property "paying_user"
            AnalyticsManager.SetUserProperty("is_paying_user", true);
        }
    }

    //-----------
    // Buy from
    // Ad Reward
    //-----------
    public bool AttemptTransacConsumeCoins(int nbCoins)
    {
        bool success = false;
        // Coins are deducted and saved only when the full amount is held; otherwise nothing
        // changes and false is returned.
        if (CoinStock >= nbCoins)
        {
            success = true;
            CoinStock -= nbCoins;
            UserDataManager.SaveGameCompletion();
        }
        return success;
    }

    //-----------
    // Boosters
    //-----------
    public bool AttemptTransacConsumeHintBoost()
    {
        bool success = false;
        // Each booster consumer takes one unit, saves and logs only on success; with zero stock it
        // returns false and does nothing.
        if (HintBoostStock > 0)
        {
            success = true;
            HintBoostStock--;
            UserDataManager.SaveGameCompletion();

            AnalyticsManager.LogComparableEvent("booster_used", "hint");
        }
        return success;
    }

    public bool AttemptTransacConsumeTimeFreezeBoost()
    {
        bool success = false;
        if (TimeFreezeBoostStock > 0)
        {
            success = true;
            TimeFreezeBoostStock--;
            UserDataManager.SaveGameCompletion();

            AnalyticsManager.LogComparableEvent("booster_used", "time_freeze");
        }
        return success;
    }

    public bool AttemptTransacConsumeSkipUnicBoost()
    {
        bool success = false;
        if (UnicBombBoostStock > 0)
        {
            success = true;
            UnicBombBoostStock--;
            UserDataManager.SaveGameCompletion();

            AnalyticsManager.LogComparableEvent("booster_used", "skip_unic");
        }
        return success;
    }

    public bool AttemptTransacConsumeAddFlipsBoost()
    {
        bool success = false;
        if (FlipBunchBoostStock > 0)
        {
            success = true;
            FlipBunchBoostStock--;
            UserDataManager.SaveGameCompletion();

            AnalyticsManager.LogComparableEvent("booster_used", "add_flips");
        }
        return success;
    }

    public void TransacConsumeGameModeToken(GameModeEnum gameMode)
    {
        // Normal games use no token, so callers may pass any mode.
        if (gameMode == GameModeEnum.Normal) // Can be a token game mode if called from level loader (the game wants to potentially consume 1 token)
            return;

        // Any mode other than UnlimitedTime is mapped to the UnlimitedFlip token.
        var token = gameMode == GameModeEnum.UnlimitedTime ? GameModeTokenEnum.UnlimitedTime : GameModeTokenEnum.UnlimitedFlip;
        // An active timed or permanent unlimited pass means no token is consumed and nothing is
        // saved.
        if (GameModeTokenCollection.HasUnlimitedGameModeForever(token) || GameModeTokenCollection.HasUnlimitedGameModeForXHours(token))
        {
            // No token are consumed, no need to save game completion
            return;
        }

        // The first UnlimitedFlip game only sets the tutorial flag instead of taking a token, so
        // it is free once.
        if (!Tuto.HasLearnedAboutCrazyFlip && gameMode == GameModeEnum.UnlimitedFlip)
        {
            // If Tutorial second level : one free flip token is given instead of consuming one token
            Tuto.HasLearnedAboutCrazyFlip = true;
        }
        else
        {
            // Runs for every other case; the save below covers both this branch and the tutorial
            // flag.
            GameModeTokenCollection.ConsumeToken(token);
        }
        UserDataManager.SaveGameCompletion();
    }
}
