// What a user does in the game, played through the start as a user plays it: typed commands on the real scenes.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// xUnit runs the tests of one collection one after another, which these need because every test
/// drives the same static Engine and reads progress through the static UserDataManager.
/// </summary>
[Collection("Game")]
public class PlayedGameTests
{
    /// <summary>
    /// Read again on every use, so after Program.Quit and Program.Boot it gives whatever
    /// GameCompletion UserDataManager holds at that moment.
    /// </summary>
    static GameCompletion Progress { get { return UserDataManager.GameCompletion; } }

    [Fact]
    public void ARoundIsPlayedFromTheMenuToItsResults()
    {
        // Each test boots on a new empty temp folder from Play.NewSaveFolder, so no save from
        // another test is read; the tests that restart boot their own folder again.
        Program.Boot(Play.NewSaveFolder());
        Play.Round();
        // Play.Round stops stepping the results once the board has no shapes left and then waits
        // two seconds, so an empty board and a shown PlayButton mean the round ended and the menu
        // came back.
        Assert.Empty(Program.Shapes());
        Assert.True(Play.Visible("PlayButton"));
        // One round leaves the tutorial at step 1; the tutorial test below expects step 2 only
        // after a second round.
        Assert.Equal(1, Progress.Tuto.Step);
        Assert.True(Progress.LevelCollection.CurrentDeckLevel.XP > 0);
    }

    [Fact]
    public void TimeOverWithNoSkipperLeftIsContinuedByARewardedAdThenTheRoundIsAbandoned()
    {
        Program.Boot(Play.NewSaveFolder());
        Play.Tutorial();
        string[] abandon = { "click PauseButton", "click AbandonButton", "click ConfirmQuitButton", "wait 2" };
        // The loop has no bound: it ends only when SkipperStock.Count is 0, which the started and
        // abandoned Normal rounds must bring about.
        while (Progress.SkipperStock.Count > 0)
        {
            Play.StartNormal();
            foreach (string command in abandon) Program.Do(command);
        }
        Play.StartNormal();
        // The 60 seconds waited let the round's timer run out, and with no skipper left the
        // continue button stays hidden until an ad has been watched.
        foreach (string command in new[] { "pinch", "wait 60" }) Program.Do(command);
        Assert.False(Play.Visible("ContinueAfterTimeOverButton"));
        Program.Do("click WatchAdsButton");
        Assert.Equal("Timer refilled.", Play.Text("StatusText"));
        Program.Do("click ContinueAfterTimeOverButton");
        Assert.False(Play.Visible("WatchAdsButton"));
        // After continuing, the ad panel is gone and the board still holds its true unic, so the
        // same round goes on.
        Assert.Contains(Program.Shapes(), shape => shape.IsTrueUnic);
        foreach (string command in abandon) Program.Do(command);
        // Abandoning through the pause menu clears the board, as the end of a round does.
        Assert.Empty(Program.Shapes());
    }

    [Fact]
    public void WithFourPacksInTheDeckTheUnlimitedModesArePlayedWithATokenElseTheBuyPanelOpens()
    {
        string folder = Play.NewSaveFolder();
        Program.Boot(folder);
        Play.Tutorial();
        // Two more slots, each with a pack token, and two more packs bought with them into the deck.
        Progress.TransacForceUnlockNextSlot();
        // Each call unlocks one more deck slot; with the two slots the tutorial filled, slots 0 to
        // 3 are then open.
        Progress.TransacForceUnlockNextSlot();
        // Two regular packs not yet owned, with the special pack left out; the loop below indexes
        // packs[0] and packs[1], so the library must hold at least two such packs.
        var packs = ScriptableObjectsManager.PatternPackLibrary.Packs.Where(pack => pack.PackType != PackTypeEnum.Special && !Progress.SavedOwnedPatternPackIds.Contains(pack.ID)).Take(2).ToList();
        for (int i = 0; i < 2; i++)
        {
            Assert.Equal(AttemptTransacResultEnum.Success, Progress.AttemptTransacBuyPatternPack(packs[i], 0, 0, 0));
            // Slots 2 and 3, as the tutorial put its packs in slots 0 and 1, which gives the four
            // packs of the test name.
            UserDataManager.Deck.DeckItems[2 + i].SetAsPacked(packs[i].ID);
        }
        // The deck is saved and the game restarted on the same folder, so the rounds below run on
        // the deck as read back at boot.
        UserDataManager.SaveDeck();
        Program.Quit();
        Program.Boot(folder);

        // The first unlimited flip round is the free crazy flip lesson.
        Play.Round();
        Assert.True(Progress.Tuto.HasLearnedAboutCrazyFlip);
        Play.Gifts();
        // Clicked before any coins are gathered, so the buy panel refuses with a toast; the round
        // that PlayButton started is then left through the pause menu.
        foreach (string command in new[] { "click PlayButton", "wait 2", "click ChooseUnlimitedTimeModeButton", "wait 1", "click ValidateBuyGameModeTokenButton" })
            Program.Do(command);
        Assert.Equal("Not enough gold to play Unlimited Time.", Play.Text("ToastDescription"));
        Assert.Equal("0", Play.Text("TokenStockText"));
        foreach (string command in new[] { "click BackFromBuyGameModePanel", "wait 1", "click PauseButton", "click AbandonButton", "click ConfirmQuitButton", "wait 2" })
            Program.Do(command);

        // Up to five rounds, stopping once the stock reaches 50 coins, the amount the token bought
        // in the shop below is expected to need.
        for (int i = 0; i < 5 && Progress.CoinStock < 50; i++) Play.Round();
        Play.Gifts();
        Program.Do("click ShopButton");
        Program.Do("click Buy_unlimited_time_token");
        Program.Do("click BackFromShopPanelButton");
        Assert.Equal(1, Progress.GameModeTokenCollection.TokenStock(GameModeTokenEnum.UnlimitedTime));
        // Round clicks ChooseUnlimitedTimeModeButton whenever it shows, so this round is played in
        // Unlimited Time and spends the one token.
        Play.Round("ChooseUnlimitedTimeModeButton");
        Assert.Equal(0, Progress.GameModeTokenCollection.TokenStock(GameModeTokenEnum.UnlimitedTime));
        Assert.Empty(Program.Shapes());
        Assert.True(Play.Visible("PlayButton"));
        // The results counted the gold up to the gain its gift brings, an odd one above ten.
        foreach (string command in new[] { "click GiftPanel", "click GiftPanel" }) Program.Do(command);
        // The two texts are formatted differently: "+ 11" with a space in the gift, "+11" without
        // one in the results counter.
        Assert.Equal("+ 11", Play.Text("GiftPartCountText"));
        Assert.Equal("+11", Play.GoldShown);
    }

    [Fact]
    public void TheEndOfARoundPaysCoinsFillsAChestAndGivesGifts()
    {
        Program.Boot(Play.NewSaveFolder());
        // Wood and gold chest contents are summed so the check holds whichever chest the round
        // fills.
        int coins = Progress.CoinStock, chests = Progress.ChestCollection.NbWoodInChest + Progress.ChestCollection.NbGoldInChest;
        Play.Round();
        Assert.True(Progress.CoinStock > coins);
        Assert.True(Progress.ChestCollection.NbWoodInChest + Progress.ChestCollection.NbGoldInChest > chests);
        Play.Round();
        // After two rounds a gift is waiting, and opening the gifts from the menu leaves none.
        Assert.True(UserDataManager.PlayerHasAwaitingGift());
        Play.Gifts();
        Assert.False(UserDataManager.PlayerHasAwaitingGift());
    }

    [Fact]
    public void TheTutorialLeadsToABoughtPackInTheDeckAndResumesAfterARestart()
    {
        string folder = Play.NewSaveFolder();
        Program.Boot(folder);
        Play.Round();
        Play.Round();
        // Two rounds from a new save move the tutorial from step 1 to step 2.
        Assert.Equal(2, Progress.Tuto.Step);
        Program.Quit();

        Program.Boot(folder);
        // Booting the same folder again must bring step 2 back from the save.
        Assert.Equal(2, Progress.Tuto.Step);
        Play.Round();
        // Each gift comes to be unwrapped with its box whole, also after an earlier gift in the same panel.
        var boxScales = new List<UnityEngine.Vector3>();
        // Subscribes to every gift panel controller present after the round and records each box's
        // local scale, read through the private field _giftBoxTransform, at the moment it is ready
        // to unwrap.
        foreach (BaseGiftPanelUIController panel in UnityEngine.Engine.AllGameObjects.Select(g => g.GetComponent<BaseGiftPanelUIController>()).Where(p => p != null))
            panel.OnReadyForUnwrapEvent += (sender, e) => boxScales.Add(((UnityEngine.Transform)Inspector.Get(sender, "_giftBoxTransform")).localScale);
        Play.Gifts();
        Assert.All(boxScales, scale => Assert.Equal(UnityEngine.Vector3.one, scale));
        // More than one scale recorded means at least two gifts were unwrapped, so the case of a
        // gift after an earlier one was reached.
        Assert.True(boxScales.Count > 1);
        Play.Tutorial();
        // Play.Tutorial runs while the step is at most 5, so a step above 5 shows the loop ended
        // by finishing the tutorial rather than by its 14-round limit.
        Assert.True(Progress.Tuto.Step > 5);
        // A lesson of a step before the saved one was kept when that step was replayed.
        Assert.True(Progress.Tuto.HasLearnedTrueUnicSelection);
        // Exactly the two packs of the lessons are owned, both sit in deck slots 0 and 1, and no
        // pack token is left over.
        Assert.Equal(2, Progress.SavedOwnedPatternPackIds.Count);
        Assert.All(UserDataManager.Deck.DeckItems.Take(2), item => Assert.Contains(item.PatternPackID, Progress.SavedOwnedPatternPackIds));
        Assert.Equal(0, Progress.PatternPackTokenStock);
    }

    [Fact]
    public void ProgressIsThereAfterQuittingAndRestarting()
    {
        string folder = Play.NewSaveFolder();
        Program.Boot(folder);
        Play.Round();
        Play.Gifts();
        var before = (Progress.CoinStock, Progress.WoodStock, Progress.GoldStock, Progress.Tuto.Step, Progress.LevelCollection.CurrentDeckLevel.XP, Progress.SavedOwnedPatternPackIds.Count);
        Program.Quit();

        Program.Boot(folder);
        // Tuples compare element by element, so every listed value must come back equal after the
        // restart.
        Assert.Equal(before, (Progress.CoinStock, Progress.WoodStock, Progress.GoldStock, Progress.Tuto.Step, Progress.LevelCollection.CurrentDeckLevel.XP, Progress.SavedOwnedPatternPackIds.Count));

        // A backup lock file left beside the save is read back in its place.
        Program.Quit();
        // The save file's path, built from the persistent data path and the file name in the
        // settings.
        string save = System.IO.Path.Combine(UnityEngine.Application.persistentDataPath, ScriptableObjectsManager.Settings.SavedGameCompletionFileName);
        System.IO.File.Copy(save, save + ".lock");
        Program.Boot(folder);
        Assert.Equal(before, (Progress.CoinStock, Progress.WoodStock, Progress.GoldStock, Progress.Tuto.Step, Progress.LevelCollection.CurrentDeckLevel.XP, Progress.SavedOwnedPatternPackIds.Count));
        // Booting consumes the lock file: it is gone afterwards.
        Assert.False(System.IO.File.Exists(save + ".lock"));
    }

    [Fact]
    public void TheShopSellsForCoinsRefusesWhatIsNotPaidAndTheStoreAnswersUnpaid()
    {
        Program.Boot(Play.NewSaveFolder());
        Play.Tutorial();
        int coins = Progress.CoinStock, hints = Progress.HintBoostStock;
        Program.Do("click ShopButton");
        Stubs.ServiceHost.Log.Clear();
        // Buy_hint_3 costs 20 coins for 3 hints and reports the spend to analytics; the service
        // log was cleared just before, so only this purchase's lines are there.
        Program.Do("click Buy_hint_3");
        Assert.Equal((coins - 20, hints + 3), (Progress.CoinStock, Progress.HintBoostStock));
        Assert.Contains("unity analytics item_spent Coin 20", Stubs.ServiceHost.Log);

        while (Progress.CoinStock >= 50) Program.Do("click Buy_unlimited_time_token");
        coins = Progress.CoinStock;
        // One more click is refused: the coins stay the same and a toast says why.
        Program.Do("click Buy_unlimited_time_token");
        Assert.Equal(coins, Progress.CoinStock);
        Assert.Equal("Not enough coins.", Play.Text("ToastDescription"));

        int slot = Progress.UnlockedDeckSlotIndex;
        // Buy_unlock_next_slot goes to the store rather than to coins; the store answers unpaid,
        // so a failure box shows while coins, the unlocked slot and the paid flag all stay as
        // before.
        Program.Do("click Buy_unlock_next_slot");
        Assert.Equal("Purchase Failed", Play.Text("MessageBoxTitle"));
        Assert.Equal((coins, slot, false), (Progress.CoinStock, Progress.UnlockedDeckSlotIndex, Progress.UserHasPayAtLeastOnce));

        // The box and a toast share a canvas: the toast ending leaves the box shown, closing the box leaves a new toast shown over its background.
        Program.Do("wait 4");
        Assert.Equal("Purchase Failed", Play.Text("MessageBoxTitle"));
        Program.Do("push Your chest is ready");
        // The box's Canvas/BackgroundImage stays enabled after the pushed toast appears.
        Assert.True(UnityEngine.Object.FindObjectOfType<MessageBoxUIController>().transform.Find("Canvas/BackgroundImage").GetComponent<UnityEngine.UI.Image>().enabled);
        Program.Do("click MessageBoxOkButton");
        Assert.False(Play.Visible("MessageBoxPanel"));
        Assert.Equal("Your chest is ready", Play.Text("ToastDescription"));
    }

    [Fact]
    public void TheSpecialPackIsBrowsedAndBoughtForItsCoinPriceThenPutInTheDeck()
    {
        Program.Boot(Play.NewSaveFolder());
        Play.Tutorial();
        PatternPackSO special = ScriptableObjectsManager.PatternPackLibrary.Packs.Single(pack => pack.PackType == PackTypeEnum.Special);
        // Coins as a paid coin pack pays them: one short of the price.
        Progress.TransacProductPayout(new List<PayoutDefinition> { new PayoutDefinition { subtype = "coins", quantity = special.SpecialPrice - 1 - Progress.CoinStock } });
        foreach (string command in new[] { "click PatternPanel_FoldButton", "click BrowseSpecialCollectionButton", "wait 1", "click BuyPatternPackButton", "wait 1" }) Program.Do(command);
        Assert.True(Play.Visible("PreviewButton"));
        Assert.DoesNotContain(special.ID, Progress.SavedOwnedPatternPackIds);
        // The buy click was refused: the pack is not owned, no coin was taken and the preview is
        // still shown.
        Assert.Equal(special.SpecialPrice - 1, Progress.CoinStock);

        Progress.TransacProductPayout(new List<PayoutDefinition> { new PayoutDefinition { subtype = "coins", quantity = 1 } });
        Program.Do("click BuyPatternPackButton");
        Assert.Contains(special.ID, Progress.SavedOwnedPatternPackIds);
        // The purchase takes exactly SpecialPrice coins, the whole stock.
        Assert.Equal(0, Progress.CoinStock);
        // The pack button index is the last place in the owned ids, where this test expects the
        // new pack to be; slot 1 then holds the special pack.
        foreach (string command in new[] { "wait 3", "click DeckItem1", "wait 2", "click PackButton " + (Progress.SavedOwnedPatternPackIds.Count - 1), "click PatternPanel_FoldButton", "wait 1" }) Program.Do(command);
        Assert.Equal(special.ID, UserDataManager.Deck.DeckItems[1].PatternPackID);
    }

    [Fact]
    public void BoostersAndASkipperAreSpentFromTheStockDuringARound()
    {
        Program.Boot(Play.NewSaveFolder());
        Play.Tutorial();
        Play.StartNormal();
        int hints = Progress.HintBoostStock, freezes = Progress.TimeFreezeBoostStock;
        Program.Do("click BoosterHintButton");
        Program.Do("click BoosterTimeFreezeButton");
        // One hint and one time freeze are taken from their stocks.
        Assert.Equal((hints - 1, freezes - 1), (Progress.HintBoostStock, Progress.TimeFreezeBoostStock));
        Assert.Equal(0, Progress.UnicBombBoostStock);
        int unic = System.Array.FindIndex(Program.Shapes(), shape => shape.IsTrueUnic);
        Program.Do("click BoosterUnicBombButton");
        // With no bomb in stock the click spends nothing, and the unic found just before stays on
        // the board below.
        Assert.Equal(0, Progress.UnicBombBoostStock);

        // With no bomb left the unic stays; the frozen timer waits for the next unic, then runs out.
        Program.Do("wait 30");
        Assert.False(Play.Visible("ValidateSkipUnicButton"));
        Assert.True(Program.Shapes()[unic].IsTrueUnic);
        Program.Do("tap " + unic);
        Program.Do("tap " + unic);
        // Waits in 10-second steps, at most 200 seconds, until the skip offer appears.
        for (int i = 0; i < 20 && !Play.Visible("ValidateSkipUnicButton"); i++) Program.Do("wait 10");
        int skippers = Progress.SkipperStock.Count;
        Program.Do("click ValidateSkipUnicButton");
        // Accepting takes the default number of skippers from the settings and marks the unic as
        // skipped on the board.
        Assert.Equal(skippers - ScriptableObjectsManager.Settings.NbSkipperConsumedDefault, Progress.SkipperStock.Count);
        Assert.Contains(Program.Shapes(), shape => shape.Uniqueness == UniquenessEnum.FlippedTrueUnicSkipped);
    }

    [Fact]
    public void SettingsAreSavedAchievementsReportedNotificationsScheduledAndAnOutdatedVersionMustUpdate()
    {
        string folder = Play.NewSaveFolder();
        Program.Boot(folder);
        Play.Tutorial();
        Stubs.ServiceHost.Log.Clear();
        foreach (string command in new[] { "click SettingsButton", "click MusicButton", "click DiscardSettingsPopupButton", "click AchievementsButton" })
            Program.Do(command);
        // The music switch is kept though the popup was closed with its discard button.
        Assert.False(UserDataManager.UserPreferences.IsMusicOn);
        Assert.Contains("achievements list shown", Stubs.ServiceHost.Log);
        // The remote minimum version defaults to the app's own: no update is asked.
        Assert.False(Play.Visible("MessageBoxPanel"));
        Program.Quit();
        // Quitting schedules at least one local notification, as a log line shows.
        Assert.Contains(Stubs.ServiceHost.Log, line => line.StartsWith("notification ") && line.Contains(" scheduled in "));

        // A remote minimum version one above the app's own makes the next boot ask for an update;
        // the finally block removes it because these values are static and seen by later tests.
        Stubs.ServiceHost.RemoteConfigValues["MinimumVersion"] = (ApplicationHelper.GetAppVersionAsInt() + 1).ToString();
        try
        {
            Program.Boot(folder);
            Assert.False(UserDataManager.UserPreferences.IsMusicOn);
            // Waits up to 10 seconds for the box to appear.
            for (int i = 0; i < 10 && string.IsNullOrEmpty(Play.Text("MessageBoxTitle")); i++) Program.Do("wait 1");
            Assert.Equal("Update required", Play.Text("MessageBoxTitle"));
            // The test expects Program.Do to report false for the OK click of the update box.
            Assert.False(Program.Do("click MessageBoxOkButton"));
        }
        finally { Stubs.ServiceHost.RemoteConfigValues.Remove("MinimumVersion"); }
    }

    [Fact]
    public void AChestOpensForCoinsOrOnceItsCountdownEnds()
    {
        Program.Boot(Play.NewSaveFolder());
        Play.Tutorial();
        ChestCollection chests = Progress.ChestCollection;
        Assert.False(chests.IsChestReady(VirtualMoneyTypeEnum.Wood));
        int coins = Progress.CoinStock, wood = Progress.WoodStock, content = chests.NbWoodInChest, gold = chests.NbGoldInChest;
        Program.Do("click WoodChestButton");
        // The price to open the wood chest at once is above the coins held.
        Assert.True(coins < int.Parse(Play.Text("NbCoinToAccelerateText")));
        // Without enough coins the shop opens instead and nothing is spent.
        Program.Do("click AccelerateChestButton");
        Assert.True(Play.Visible("BackFromShopPanelButton"));
        Assert.Equal((coins, content), (Progress.CoinStock, chests.NbWoodInChest));

        Program.Do("click BackFromShopPanelButton");
        Program.Do("click DiscardOpenChestNowPopupButton");
        // Waits out the countdown; the cast drops the fraction and the 2 extra seconds cover it,
        // so 59.6 seconds left gives "wait 61".
        Program.Do("wait " + (int)(chests.NbSecondsLeftOnChest(VirtualMoneyTypeEnum.Wood) + 2));
        Assert.True(chests.IsChestReady(VirtualMoneyTypeEnum.Wood));
        Program.Do("click WoodChestButton");
        Program.Do("wait 2");
        // Opening moves the chest's wood into the stock, empties the wood chest and leaves the
        // gold chest unchanged.
        Assert.Equal((wood + content, 0, gold), (Progress.WoodStock, chests.NbWoodInChest, chests.NbGoldInChest));
    }
}
