// Rules of rewards, ranks, chest filling, chest readiness, packs and shards, and deck repair, driven through the game's own classes.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test loads a saved progress into a fresh save folder and pops every gift still awaiting. It
/// then calls the completion, level, chest, shard and deck classes directly and checks the coins,
/// XP, ranks, timers and slot states they produce. All of these reach the same static
/// UserDataManager state, and the "Game" xUnit collection keeps these tests from running in
/// parallel with one another. Dispose exits the save helper, resets the engine and deletes the
/// folder.
/// </summary>
[Collection("Game")]
public class ProgressRulesTests : IDisposable
{
    /// <summary>
    /// The folder Play.LoadProgress returns; Dispose deletes it.
    /// </summary>
    readonly string _saveDir;

    public ProgressRulesTests()
    {
        _saveDir = Play.LoadProgress();
        while (UserDataManager.PlayerHasAwaitingGift()) Completion.TransacPopGift();
    }

    public void Dispose()
    {
        SaveGameHelper.Exit();
        Engine.Reset();
        // An IOException on delete is swallowed, so a folder that is still held open cannot fail a
        // test that has already passed.
        try { Directory.Delete(_saveDir, true); } catch (IOException) { }
    }

    /// <summary>
    /// Expression-bodied, so each use reads UserDataManager.GameCompletion again rather than
    /// keeping the first instance.
    /// </summary>
    static GameCompletion Completion => UserDataManager.GameCompletion;
    static GameConfigSO Config => ScriptableObjectsManager.GameConfig;

    [Fact]
    public void NormalGamesAddXpUpToTheLevelBoundAndWholeCoinsWhileTokenGamesAddOnlyCoins()
    {
        // The same Level object is read after each call, so its XP shows what each transaction
        // did.
        Level level = Completion.LevelCollection.CurrentDeckLevel;
        float bound = level.Config.XPBound;

        Assert.Equal(0, Completion.TransacEndOfNormalGame(bound / 2, 0.6f, null));
        Assert.Equal(bound / 2, level.XP);
        Assert.Equal(2, Completion.TransacEndOfTokenGame(GameModeEnum.UnlimitedTime, 2f, null));
        Assert.Equal(bound / 2, level.XP);
        Assert.Equal(1, Completion.TransacEndOfNormalGame(bound, 0.6f, null));
        Assert.Equal(bound, level.XP);
        Assert.Equal(3, Completion.CoinStock);

        // A completed level still collecting (platinium) pays only up to its MaxCollecting, then nothing more.
        Assert.False(level.IsPlatinium);
        // At the XP bound, but not yet platinium, even 5 coins' worth pays nothing.
        Assert.Equal(0, Completion.TransacEndOfNormalGame(bound, 5f, null));
        // In this test, zeroing GainInCoins is what turns IsPlatinium true.
        level.GainInCoins = 0;
        Assert.True(level.IsPlatinium);
        // Asking for MaxCollecting + 5 pays only the whole part of MaxCollecting and ends the
        // platinium state, so the next game pays 0 and XP stays at the bound.
        Assert.Equal((int)level.Config.MaxCollecting, Completion.TransacEndOfNormalGame(bound, level.Config.MaxCollecting + 5f, null));
        Assert.False(level.IsPlatinium);
        Assert.Equal(0, Completion.TransacEndOfNormalGame(bound, 5f, null));
        Assert.Equal(bound, level.XP);
    }

    [Fact]
    public void RankCountsCompletedLevelsAndSetsTheChestSizes()
    {
        LevelCollection levels = Completion.LevelCollection;
        ChestCollection chests = Completion.ChestCollection;
        // A new progress is at rank 0, so chest sizes come from RankConfigs[0].
        Assert.Equal(0, levels.Rank);
        Assert.Equal(Config.RankConfigs[0].WoodChestSize, chests.ChestSize(VirtualMoneyTypeEnum.Wood));

        foreach (Level level in levels.Levels.Take(2)) level.XP = level.Config.XPBound;
        // Setting XP does not move the rank by itself; CalculateGlobalRank has to run before Rank
        // and the chest sizes change. With two levels at their bound, RankConfigs[2] applies.
        levels.CalculateGlobalRank();
        Assert.Equal(2, levels.Rank);
        Assert.Equal(Config.RankConfigs[2].WoodChestSize, chests.ChestSize(VirtualMoneyTypeEnum.Wood));
        Assert.Equal(Config.RankConfigs[2].GoldChestSize, chests.ChestSize(VirtualMoneyTypeEnum.Gold));

        // Every level complete: platinium rank uses the last configured entry.
        foreach (Level level in levels.Levels) level.XP = level.Config.XPBound;
        levels.CalculateGlobalRank();
        Assert.True(levels.IsRankPlatinium);
        Assert.Equal(Config.RankConfigs[11].WoodChestSize, chests.ChestSize(VirtualMoneyTypeEnum.Wood));
        Assert.Equal(Config.RankConfigs[11].GoldChestSize, chests.ChestSize(VirtualMoneyTypeEnum.Gold));
    }

    [Fact]
    public void AChestFillsUpToItsSizeAndItsCountdownStartsOnlyWhenItWasEmpty()
    {
        ChestCollection chests = Completion.ChestCollection;
        int size = chests.ChestSize(VirtualMoneyTypeEnum.Wood);
        // The arguments are wood then gold: one wood starts the wood countdown at the full
        // NbSecondsWoodChest, and the gold chest stays empty.
        chests.FillChests(1, 0);
        Assert.Equal(1, chests.NbWoodInChest);
        Assert.Equal(Config.NbSecondsWoodChest, chests.NbSecondsLeftOnChest(VirtualMoneyTypeEnum.Wood));
        Assert.True(chests.IsChestEmpty(VirtualMoneyTypeEnum.Gold));

        Engine.Run(60f, 1f);
        // After 60 simulated seconds, overfilling by size + 5 clamps the count to size. The
        // countdown is not restarted, so it shows about 60 s elapsed, with one second of slack
        // either way.
        chests.FillChests(size + 5, 0);
        Assert.Equal(size, chests.NbWoodInChest);
        Assert.InRange(chests.NbSecondsLeftOnChest(VirtualMoneyTypeEnum.Wood), Config.NbSecondsWoodChest - 61f, Config.NbSecondsWoodChest - 59f);
        Assert.False(chests.IsChestReady(VirtualMoneyTypeEnum.Wood));
    }

    [Fact]
    public void AChestLoadedAfterACloseIsReadyOnlyIfItsTargetTimeHasPassed()
    {
        ChestCollection chests = Completion.ChestCollection;
        // Both chests are filled first, so that each has a countdown for the loaded target times
        // to replace.
        chests.FillChests(2, 1);
        chests.InitializeOnLoad(new ChestDateTimes { WoodChestDateTime = DateTime.Now.AddMinutes(30), GoldChestDateTime = DateTime.Now.AddMinutes(-1) });
        Assert.False(chests.IsChestReady(VirtualMoneyTypeEnum.Wood));
        // Wood's target is 30 minutes ahead, so about 1800 s are left, with 5 s allowed for
        // elapsed time; gold's target passed a minute ago, so it is ready.
        Assert.InRange(chests.NbSecondsLeftOnChest(VirtualMoneyTypeEnum.Wood), 30 * 60 - 5, 30 * 60);
        Assert.True(chests.IsChestReady(VirtualMoneyTypeEnum.Gold));
    }

    /// <summary>
    /// Adds one shard gift and pops it at once, so each shard is applied in call order.
    /// </summary>
    static void PopShard(string packId, int index)
    {
        Completion.GiftCollection.AddGift(new PatternPackShardGift(new CollectedShard(packId, index)));
        Completion.TransacPopGift();
    }

    [Fact]
    public void ShardsCompleteAPackOnItsLastPatternAndBuyingItMakesItOwned()
    {
        ShardCollection shards = Completion.ShardCollection;
        PatternPackSO pack = ScriptableObjectsManager.PatternPackLibrary.Get("wood_2");
        int patterns = pack.Patterns.Count;
        for (int i = 0; i < patterns - 1; i++) PopShard(pack.ID, i);
        // A repeated index does not count twice. With a six-pattern pack, indexes 0 to 4 plus 0
        // again leave five collected.
        PopShard(pack.ID, 0);
        PopShard("wood_1", 0); // the starter pack is owned already
        Assert.Single(shards.CollectingPatternPacks);
        Assert.Equal(patterns - 1, shards.CollectingPatternPacks[0].CollectedShardIndexes.Count);
        Assert.Empty(shards.UnlockedPatternPackIDs);

        // The last missing index moves the pack from collecting to unlocked, but it is owned only
        // after the purchase below.
        PopShard(pack.ID, patterns - 1);
        Assert.Empty(shards.CollectingPatternPacks);
        Assert.Equal(new[] { pack.ID }, shards.UnlockedPatternPackIDs);
        Assert.False(UserDataManager.PlayerOwnsPack(pack.ID));

        Assert.Equal(AttemptTransacResultEnum.Success, Completion.AttemptTransacBuyPatternPack(pack, 0, 0, 0));
        Assert.True(UserDataManager.PlayerOwnsPack(pack.ID));
        Assert.Empty(shards.UnlockedPatternPackIDs);
        // Once the pack is owned, a further shard for it starts no new collection.
        PopShard(pack.ID, 0);
        Assert.Empty(shards.CollectingPatternPacks);
    }

    [Fact]
    public void DeckRepairKeepsOnlyOwnedPacksWithinTheOwnedCountAndLocksSlotsNotUnlocked()
    {
        // Three forced unlocks bring the unlocked index to 3, so slots 0 to 3 are open and slots 4
        // and 5 stay locked. Buying wood_2 next to the starter pack makes two owned packs.
        for (int i = 0; i < 3; i++) Completion.TransacForceUnlockNextSlot();
        Assert.Equal(3, Completion.UnlockedDeckSlotIndex);
        Assert.Equal(AttemptTransacResultEnum.Success, Completion.AttemptTransacBuyPatternPack(ScriptableObjectsManager.PatternPackLibrary.Get("wood_2"), 0, 0, 0));
        Assert.Equal(2, UserDataManager.OwnedPackCount);

        var deck = UserDataManager.Deck.DeckItems;
        deck[0].SetAsPacked("wood_1");
        deck[1].SetAsPacked("gold_1"); // not owned
        deck[2].SetAsRandom();
        deck[3].SetAsPacked("wood_2"); // owned, but two slots already fill the two owned packs
        deck[4].SetAsPacked("wood_2"); // slot not unlocked
        // Expected: slot 0 keeps wood_1, slot 1 is emptied for an unowned pack, slot 2 stays
        // random, slot 3 is emptied, and slots 4 and 5 are locked, with slot 4's pack ID cleared.
        UserDataManager.ValidateDeckIntegrity();

        Assert.Equal(new[] { DeckItemStateEnum.Packed, DeckItemStateEnum.Empty, DeckItemStateEnum.Randomized, DeckItemStateEnum.Empty, DeckItemStateEnum.Locked, DeckItemStateEnum.Locked },
            deck.Select(d => d.State).ToArray());
        Assert.Equal("wood_1", deck[0].PatternPackID);
        Assert.Null(deck[4].PatternPackID);

        // Slot 2 is emptied first, so the only change left for the repair is slot 1 repeating slot
        // 0's pack.
        deck[1].SetAsPacked("wood_1"); // the same pack twice
        deck[2].SetAsEmpty();
        UserDataManager.ValidateDeckIntegrity();
        Assert.Equal(DeckItemStateEnum.Empty, deck[1].State);
    }
}
