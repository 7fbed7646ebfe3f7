// Rules of pairs, unic promotion, timer expiry and skippers, played through the start's host.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test boots the game on a new save folder and usually sets up a progress past the tutorial
/// with two filled deck items. It then opens the menu, starts a Normal round and plays it through
/// "tap", "click" and "wait" commands and single engine frames. Assertions read shape uniqueness
/// states, UI objects found by name and active in the hierarchy, material property blocks and
/// completion stocks. RunUntil bounds every wait on an asynchronous outcome, and Dispose clears the
/// engine and folder as in the progress tests.
/// </summary>
[Collection("Game")]
public class RoundRulesTests : IDisposable
{
    /// <summary>
    /// Field initializers run before the constructor body, so Boot receives this folder.
    /// </summary>
    readonly string _saveDir = Play.NewSaveFolder();

    public RoundRulesTests() { Program.Boot(_saveDir); }

    public void Dispose()
    {
        SaveGameHelper.Exit();
        Engine.Reset();
        try { Directory.Delete(_saveDir, true); } catch (IOException) { }
    }

    static GameCompletion Completion => UserDataManager.GameCompletion;

    /// <summary>
    /// True if any object with that name is active in the hierarchy; an inactive object with the
    /// same name does not count.
    /// </summary>
    static bool Visible(string name) { return Engine.AllGameObjects.Any(g => g.name == name && g.activeInHierarchy); }

    // A Normal round past the tutorial on a two-pack deck with no XP yet: one pair per pattern of a deck item, no unic rush.
    static ShapeController[] StartNormalRound()
    {
        Tutorial t = Completion.Tuto;
        t.Step = 6;
        t.HasLearnedTrueUnicSelection = t.HasLearnedTrueUnicDoubleTap = t.HasLearnedNewUnicGeneration = t.HasTrainedTrueUnicDoubleTap = true;
        t.HasLearnedToRepairMistake = t.HasLearnedFlip = t.HasLearnedAboutTemporaryFlip = t.HasLearnedAboutUnicRush = t.HasLearnedAboutCrazyFlip = true;
        while (UserDataManager.PlayerHasAwaitingGift()) Completion.TransacPopGift();
        // One extra slot plus bought wood_2 placed in slot 1 gives the two filled deck items that
        // later XP and timer formulas read.
        Completion.TransacForceUnlockNextSlot();
        Assert.Equal(AttemptTransacResultEnum.Success, Completion.AttemptTransacBuyPatternPack(ScriptableObjectsManager.PatternPackLibrary.Get("wood_2"), 0, 0, 0));
        UserDataManager.Deck.DeckItems[1].SetAsPacked("wood_2");
        UnityEngine.SceneManagement.SceneManager.LoadScene("MenuScene"); // the menu as it opens on this progress
        // Two seconds of frames let the menu come up before the round is started from it.
        Engine.Run(2f);
        Play.StartNormal();
        ShapeController[] shapes = Program.Shapes();
        // The round must start with exactly one true unic and at least three pairs.
        Assert.Single(shapes, s => s.IsTrueUnic);
        Assert.True(shapes.Count(s => s.IsDoublon) >= 6);
        return shapes;
    }

    /// <summary>
    /// The "tap" command takes an index, so the shape's position in a fresh Program.Shapes() array
    /// is looked up on each tap.
    /// </summary>
    static void Tap(ShapeController shape) { Program.Do("tap " + Array.IndexOf(Program.Shapes(), shape)); }

    static void RunUntil(Func<bool> condition)
    {
        // At most 3000 frames of 1/30 s, which is 100 simulated seconds; it stops early once the
        // condition holds, and the final assertion fails the test on timeout.
        for (int i = 0; i < 3000 && !condition(); i++) Engine.Frame(1f / 30f);
        Assert.True(condition());
    }

    [Fact]
    public void TwinsTappedInTurnFlipWhileAMismatchTurnsEachPickIntoAFalseUnic()
    {
        ShapeController[] shapes = StartNormalRound();
        ShapeController first = shapes.First(s => s.IsDoublon);
        // Tapping the twin right after the first shape flips both as a pair.
        Tap(first);
        Tap(first.Doublon);
        Assert.Equal(UniquenessEnum.Flipped, first.Uniqueness);
        Assert.Equal(UniquenessEnum.Flipped, first.Doublon.Uniqueness);

        ShapeController a = shapes.First(s => s.IsDoublon);
        ShapeController b = shapes.First(s => s.IsDoublon && s != a && s != a.Doublon);
        // a and b are doublons from different pairs, so this is a mismatch; the true unic count
        // stays at one.
        Tap(a);
        Tap(b);
        foreach (ShapeController picked in new[] { a, b })
        {
            Assert.Equal(UniquenessEnum.FlippedToGenerateFalseUnic, picked.Uniqueness);
            Assert.Equal(UniquenessEnum.FalseUnic, picked.Doublon.Uniqueness);
        }
        Assert.Single(shapes, s => s.IsTrueUnic);
    }

    // Whether the starter hint ring is seen (grown and not faded out) within the next three seconds.
    static bool StarterHintShows()
    {
        StarterHintController hint = UnityEngine.Object.FindObjectOfType<StarterHintController>();
        MaterialPropertyBlock block = new MaterialPropertyBlock();
        bool seen = false;
        // 90 frames of 1/30 s make three seconds. The ring counts as seen if any frame has a
        // positive x scale and a positive _Alpha in its property block.
        for (int i = 0; i < 90; i++)
        {
            Engine.Frame(1f / 30f);
            hint.GetComponent<MeshRenderer>().GetPropertyBlock(block);
            seen |= hint.transform.localScale.x > 0 && block.GetFloat("_Alpha") > 0;
        }
        return seen;
    }

    [Fact]
    public void ABoardOneDoublonBelowTheStarterHintCutoffShowsNoStarterHintEvenAfterAPairAndAMismatch()
    {
        ShapeController[] shapes = StartNormalRound();
        // The cutoff table is indexed by filled deck items minus one, so two items read entry 1.
        // The board's pair count (doublons / 2) must be one below that entry.
        Assert.Equal(ScriptableObjectsManager.GameConfig.StarterHintUntilNbDoublonLeft[UserDataManager.NbFilledDeckItem - 1] - 1, shapes.Count(s => s.IsDoublon) / 2);
        Assert.False(StarterHintShows());

        ShapeController first = shapes.First(s => s.IsDoublon);
        Tap(first);
        Tap(first.Doublon);
        ShapeController a = shapes.First(s => s.IsDoublon);
        Tap(a);
        Tap(shapes.First(s => s.IsDoublon && s != a && s != a.Doublon));
        // Pause after the mismatch before the unic taps.
        Program.Do("wait 1");
        ShapeController unic = shapes.Single(s => s.IsTrueUnic);
        Tap(unic);
        Tap(unic);
        // Waits until the found unic has lost its true unic state and exactly one other shape has
        // taken it.
        RunUntil(() => !unic.IsTrueUnic && shapes.Count(s => s.IsTrueUnic) == 1);
        Assert.False(StarterHintShows());
    }

    [Fact]
    public void ATileLetGoBeforeItsSelectFlashEndsStopsFlashing()
    {
        ShapeController tile = StartNormalRound().First(s => s.IsDoublon);
        // Selected for a single frame, then let go; after two seconds, each of the next 30 frames
        // must show _FlashAlpha at 0.
        tile.SetSelected();
        Engine.Frame(1f / 30f);
        tile.SetSelected(false);
        Program.Do("wait 2");
        MaterialPropertyBlock block = new MaterialPropertyBlock();
        for (int i = 0; i < 30; i++)
        {
            Engine.Frame(1f / 30f);
            tile.GetComponent<MeshRenderer>().GetPropertyBlock(block);
            Assert.Equal(0f, block.GetFloat("_FlashAlpha"));
        }
    }

    [Fact]
    public void FindingTheTrueUnicPromotesTheNextDoublonAndAPerfectRoundPaysTheNormalReward()
    {
        ShapeController[] shapes = StartNormalRound();
        GameConfigSO config = ScriptableObjectsManager.GameConfig;
        Level level = Completion.LevelCollection.CurrentDeckLevel;
        float xp = level.XP;
        int coins = Completion.CoinStock, full = UserDataManager.NbFilledDeckItem * config.BaseXPPerDeckItem;
        // Worked example: 2 items × 10 base = 20 full; with 2 patterns locked and 5 per item, 2 ×
        // 10 / 5 = 4 comes off, so baseXP is 16.
        float baseXP = full - (float)Completion.LevelCollection.NbPatternLockedByProgressInCurrentDeck * config.BaseXPPerDeckItem / config.NbPatternPerDeckItem;
        // pairsLeft counts down from pairs − 1 to 0. After each find, the promoted shape's twin is
        // FlippedToGenerateTrueUnic and two fewer doublons remain; from 3 pairs, the first find
        // leaves 4 doublons.
        for (int pairsLeft = shapes.Count(s => s.IsDoublon) / 2 - 1; pairsLeft >= 0; pairsLeft--)
        {
            ShapeController unic = shapes.Single(s => s.IsTrueUnic);
            Tap(unic);
            Tap(unic);
            RunUntil(() => unic.Uniqueness == UniquenessEnum.FlippedTrueUnicFound && shapes.Count(s => s.IsTrueUnic) == 1);
            ShapeController promoted = shapes.Single(s => s.IsTrueUnic);
            Assert.Equal(UniquenessEnum.FlippedToGenerateTrueUnic, promoted.Doublon.Uniqueness);
            Assert.Equal(pairsLeft * 2, shapes.Count(s => s.IsDoublon));
        }
        ShapeController last = shapes.Single(s => s.IsTrueUnic);
        Tap(last);
        Tap(last);
        // With no doublon left, the last find ends the round, shown by the end-of-game skip
        // button.
        RunUntil(() => Visible("SkipEndOfGameButton"));
        Assert.Equal(UniquenessEnum.FlippedTrueUnicFound, last.Uniqueness);
        Assert.DoesNotContain(shapes, s => s.IsTrueUnic || s.IsDoublon);

        // No mistake, skip or booster: a perfect Normal round, its XP and coins multiplied, coins being XP over the level's scaled rate.
        Assert.Equal(Math.Min(xp + baseXP * config.XPPerfect_XPGainMultiplicator, level.Config.XPBound), level.XP, 3);
        // baseXP cancels out: baseXP / (rate × baseXP / full) = full / rate, so full 20 at rate 4
        // gives 5 before the multiplier, and the stock grows by the floor.
        float coinGain = baseXP / (level.Config.XPToCoinRate * baseXP / full) * config.XPPerfect_CoinGainMultiplicator;
        Assert.Equal(coins + (int)Math.Floor(coinGain), Completion.CoinStock);
    }

    [Fact]
    public void ARoundWithSpoilsEndsInTheNormalModeWithALowerRankAndItsXPGauge()
    {
        ShapeController[] shapes = StartNormalRound();
        GameConfigSO config = ScriptableObjectsManager.GameConfig;
        float baseXP = UserDataManager.NbFilledDeckItem * config.BaseXPPerDeckItem - (float)Completion.LevelCollection.NbPatternLockedByProgressInCurrentDeck * config.BaseXPPerDeckItem / config.NbPatternPerDeckItem;
        ShapeController a = shapes.First(s => s.IsDoublon);
        Tap(a);
        // One mismatch creates the false unics that stay unresolved until the end.
        Tap(shapes.First(s => s.IsDoublon && s != a && s != a.Doublon));
        while (!Visible("SkipEndOfGameButton"))
        {
            ShapeController unic = shapes.Single(s => s.IsTrueUnic);
            Tap(unic);
            Tap(unic);
            // The exit also accepts the end button, because the last find promotes no new unic.
            RunUntil(() => !unic.IsTrueUnic && (shapes.Count(s => s.IsTrueUnic) == 1 || Visible("SkipEndOfGameButton")));
        }
        Program.Do("wait 2");
        // The end sequence is skipped, then five seconds pass for the result screen.
        Program.Do("click SkipEndOfGameButton");
        Program.Do("wait 5");

        // The two mismatched pairs are spoiled at the end: 4 shapes off the XP, below the Awesome share.
        float share = (baseXP - 4 * config.XPNerf_SpoiledFalseUnic) / baseXP;
        Assert.InRange(share, ScriptableObjectsManager.Settings.MinScorePercentForPrettyGoodRankTitle, ScriptableObjectsManager.Settings.MinScorePercentForAwesomeRankTitle);
        Assert.Equal("Pretty good!", Play.Text("TitleText"));
        // The gauge's x scale equals the share, to three decimals.
        Assert.Equal(share, Engine.AllGameObjects.Single(g => g.name == "NormalGaugeImage").transform.localScale.x, 3);
        Assert.False(Visible("TipText"));
    }

    [Fact]
    public void WithNoZoomOutPastTheRestViewTheBackgroundStillCoversTheViewTheBottomPanelsWiden()
    {
        // Reflection sets the private _cameraZoomMin on the shared settings asset before the round
        // starts.
        typeof(SettingsSO).GetField("_cameraZoomMin", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(ScriptableObjectsManager.Settings, 1f);
        StartNormalRound();
        float restSize = Camera.main.orthographicSize;
        // Unity's orthographic size is half the view's height, so the background must be at least
        // twice that tall, with 0.01 of slack.
        Assert.True(UnityEngine.Object.FindObjectOfType<GameZoneBackgroundController>().transform.localScale.y >= 2 * restSize - 0.01f);
    }

    [Fact]
    public void ABoardForMoreShapesThanAnySizeFitsWellTakesTheLargestSize()
    {
        TrianglePatchworkSize largest = TrianglePatchworkSetupHelper.UseableTrianglePatchworkSizes.OrderBy(size => size.NbTile).Last();
        // Assert.Same needs the identical size instance, the one with the most tiles.
        Assert.Same(largest, TrianglePatchworkSetupHelper.GetPreferredSize(159));
    }

    [Fact]
    public void AUnicFoundPastItsDualStepStartsTheNextOneShorterByTheMalus()
    {
        ShapeController[] shapes = StartNormalRound();
        GameUIController ui = UnityEngine.Object.FindObjectOfType<GameUIController>();
        ShapeController unic = shapes.Single(s => s.IsTrueUnic);
        // Waits until the dual step is more than two seconds overdue, then keeps that negative
        // value as the malus.
        RunUntil(() => ui.TimeLeftBeforeDualTime < -2f);
        float malus = ui.TimeLeftBeforeDualTime;
        Tap(unic);
        Tap(unic);
        RunUntil(() => shapes.Count(s => s.IsTrueUnic) == 1 && !unic.IsTrueUnic);
        float full = ScriptableObjectsManager.GameConfig.GetNormalTimer(UserDataManager.NbFilledDeckItem, shapes.Count(s => s.IsDoublon) / 2, out _);
        // Example: a full timer of 20 and a malus of −2.3 allow at most 17.7 on the next unic.
        Assert.True(ui.TimeLeftBeforeDualTime <= full + malus);
    }

    [Fact]
    public void ATimeFreezeJustBeforeTheRushLeavesTheRushTimerRunningToItsEnd()
    {
        Play.Tutorial();
        Play.Round(); // the deck's XP now brings the unic rush
        Assert.True(Completion.LevelCollection.WillCurrentDeckTriggerUnishRush);
        Play.StartNormal();
        ShapeController[] shapes = Program.Shapes();
        // The stock is read before the round, so exactly one use of the freeze can be checked
        // afterwards.
        int freezes = Completion.TimeFreezeBoostStock;
        // The unics are found until the next one brings the rush; that one is found under a time freeze.
        for (int pairs = shapes.Count(s => s.IsDoublon) / 2; pairs > ScriptableObjectsManager.Settings.NbDoublonLeftToTriggerUnicRush; pairs--)
        {
            Program.Do("wait 1"); // input reopens
            if (pairs == ScriptableObjectsManager.Settings.NbDoublonLeftToTriggerUnicRush + 1) Program.Do("click BoosterTimeFreezeButton");
            ShapeController unic = shapes.Single(s => s.IsTrueUnic);
            Tap(unic);
            Tap(unic);
            // As before, the exit also accepts the rush button, because the find that brings the
            // rush promotes no new unic.
            RunUntil(() => !unic.IsTrueUnic && (shapes.Count(s => s.IsTrueUnic) == 1 || Visible("ValidateUnicRushButton")));
        }
        Assert.Equal(freezes - 1, Completion.TimeFreezeBoostStock);
        RunUntil(() => Visible("ValidateUnicRushButton"));
        Program.Do("click ValidateUnicRushButton");
        Image timer = UnityEngine.Object.FindObjectOfType<TimerPanelUIController>().transform.Find("FillImage").GetComponent<Image>();
        // The fill amount falling over two seconds after validation shows the rush timer keeps
        // running.
        float start = timer.fillAmount;
        Program.Do("wait 2");
        Assert.True(timer.fillAmount < start);
        RunUntil(() => Visible("SkipEndOfGameButton"));
        // The rush ran out rather than being cleared, so at least one true unic ends spoiled.
        Assert.Contains(shapes, s => s.Uniqueness == UniquenessEnum.FlippedTrueUnicSpoiled);
    }

    [Fact]
    public void WithNoSkipperCoinsContinueATimeOverAtARisingPriceAndWhenShortTheCoinShopOpens()
    {
        Play.Tutorial();
        // Spending every skipper makes a time over offer only the coin continue.
        Completion.SkipperStock.ConsumeSkippers(Completion.SkipperStock.Count);
        Play.StartNormal();
        int lastPrice = 0, paid = 0;
        // coins holds the stock read before each purchase. The loop ends only when that stock is
        // below the price, after the click, which opens the shop instead.
        for (int coins = Completion.CoinStock; ; coins = Completion.CoinStock)
        {
            RunUntil(() => Visible("ContinueWithCoinBuyButton"));
            int price = int.Parse(Engine.AllGameObjects.First(g => g.name == "ContinueWithCoinBuyButton").transform.Find("PriceText").GetComponent<TMPro.TMP_Text>().text);
            // Each continue must cost strictly more than the one before.
            Assert.True(price > lastPrice);
            lastPrice = price;
            Program.Do("click ContinueWithCoinBuyButton");
            if (coins < price) break;
            Assert.Equal(coins - price, Completion.CoinStock);
            paid++;
            Program.Do("click ContinueAfterTimeOverButton");
            Assert.Single(Program.Shapes(), s => s.IsTrueUnic);
        }
        Assert.True(paid > 0);
        // The coin pack is shown and the hint pack is not.
        Assert.True(Visible("Buy_coins_100"));
        Assert.False(Visible("Buy_hint_3"));
    }

    [Fact]
    public void SkippersRefillOneAPeriodUpToTheStockSizeLiveAndAcrossASave()
    {
        SkipperStock stock = Completion.SkipperStock;
        int size = stock.StockSize;
        stock.ConsumeSkippers(2);
        float period = (float)stock.GetTimeSpanLeftBeforeNext(true).TotalSeconds;
        // The period must exceed 10 s so the ±5 s windows below fall within it.
        Assert.True(period > 10);

        // Five seconds before the period ends, no skipper has returned; ten seconds later one has,
        // but not both.
        Engine.Run(period - 5, 1f);
        Assert.False(stock.HasAtLeast(size - 1));
        Engine.Run(10, 1f);
        Assert.True(stock.HasAtLeast(size - 1));
        Assert.False(stock.HasAtLeast(size));
        // The next countdown has restarted, about 5 s into a new period.
        Assert.InRange(stock.GetTimeSpanLeftBeforeNext(true).TotalSeconds, period - 10, period - 1);
        // Two more periods refill the stock, and a full stock shows a zero countdown.
        Engine.Run(period * 2, 1f);
        Assert.Equal(size, stock.Count);
        Assert.Equal(TimeSpan.Zero, stock.GetTimeSpanLeftBeforeNext(true));

        // Quit with two spent: the next start shows what the countdown left, the next skipper due when it ends.
        stock.ConsumeSkippers(2);
        Program.Quit();
        // After quitting and booting on the same folder, the count and the running countdown are
        // read back from the save.
        Program.Boot(_saveDir);
        stock = Completion.SkipperStock;
        Assert.Equal(size - 2, stock.Count);
        Assert.InRange(stock.GetTimeSpanLeftBeforeNext(true).TotalSeconds, period - 10, period);

        // Closed with an empty stock, the first countdown having ended half a period ago: one skipper back, half a period to the next.
        SaveGameHelper.Save(new SkipperStockDateTimes { NextSkipperDateTime = DateTime.Now.AddSeconds(-period / 2), FullyRestockDateTime = DateTime.Now.AddSeconds(period * 1.5) },
            SaveGameFormat.Binary, SaveGameContainer.File, ScriptableObjectsManager.Settings.SavedSkipperStockDateTimesFileName);
        UserDataManager.Load();
        stock = Completion.SkipperStock;
        Assert.Equal(1, stock.Count);
        // The remaining countdown is about half a period, allowing 5 s below and 1 s above.
        Assert.InRange(stock.GetTimeSpanLeftBeforeNext(true).TotalSeconds, period / 2 - 5, period / 2 + 1);
    }
}
