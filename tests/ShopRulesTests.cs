// Rules of purchases and tutorial progress, driven through the game's own classes.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Putting both classes in the "Game" collection stops xUnit from running them in parallel, as they
/// share the engine's static state.
/// </summary>
[Collection("Game")]
public class ShopRulesTests : IDisposable
{
    readonly string _saveDir;

    public ShopRulesTests()
    {
        _saveDir = Play.LoadProgress();
    }

    public void Dispose()
    {
        // Exit before reset and deleting the folder, so nothing still holds the save files; a
        // folder that can't be deleted is ignored rather than failing the test.
        SaveGameHelper.Exit();
        Engine.Reset();
        try { Directory.Delete(_saveDir, true); } catch (IOException) { }
    }

    [Fact]
    public void AShopPurchaseIsOnDiskAtOnceAndPastTheBoosterCapIsRefusedWithNothingMoved()
    {
        GameCompletion gc = UserDataManager.GameCompletion;
        VirtualMoneyPurchaseSO hints = Inspector.Assets<VirtualMoneyPurchaseSO>("Shop").Single(item => item.ID == "hint_3");
        gc.TransacEndOfTokenGame(GameModeEnum.UnlimitedTime, 1000f, null);
        Assert.Equal(AttemptTransacResultEnum.Success, gc.AttemptTransacPurchaseVirtualMoneyItem(hints));
        // Reading the binary file straight from disk shows the purchase saved itself without any
        // explicit save call.
        Assert.Equal(gc.CoinStock, SaveGameHelper.Load<GameCompletion>(SaveGameFormat.Binary, SaveGameContainer.File, ScriptableObjectsManager.Settings.SavedGameCompletionFileName).CoinStock);

        // Treats each hint_3 as three boosters: with a cap of 10, a stock of 7 buys once more to
        // reach 10, while a stock of 8 stops.
        while (gc.HintBoostStock + 3 <= ScriptableObjectsManager.Settings.MaximumNbBoostersAllowed)
            Assert.Equal(AttemptTransacResultEnum.Success, gc.AttemptTransacPurchaseVirtualMoneyItem(hints));
        int coins = gc.CoinStock, stock = gc.HintBoostStock;
        // Coins still cover the price, so the refusal below comes from the cap and not from money.
        Assert.True(coins >= hints.Price);
        Assert.Equal(AttemptTransacResultEnum.ExceedMaximum, gc.AttemptTransacPurchaseVirtualMoneyItem(hints));
        Assert.Equal((coins, stock), (gc.CoinStock, gc.HintBoostStock));
    }

    [Fact]
    public void TutorialStepAdvancesOnlyWhenANormalGameEnds()
    {
        GameCompletion gc = UserDataManager.GameCompletion;
        // Gift, boosters, a token game and chests are each tried first to show none of them move
        // the tutorial step.
        gc.TransacPopGift();
        gc.TansacGiveTutoBoosters();
        gc.TransacConsumeGameModeToken(GameModeEnum.UnlimitedFlip);
        gc.TransacEndOfTokenGame(GameModeEnum.UnlimitedFlip, 5f, null);
        gc.TransacOpenChests(true, true);
        Assert.Equal(0, gc.Tuto.Step);

        gc.TransacEndOfNormalGame(10f, 5f, null);
        Assert.Equal(1, gc.Tuto.Step);
        gc.TransacEndOfNormalGame(10f, 5f, null);
        Assert.Equal(2, gc.Tuto.Step);
    }
}
