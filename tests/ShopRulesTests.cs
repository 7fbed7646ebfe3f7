// Issue 14 (purchases) and issue 15 (tutorial progress) rules, driven through the game's own classes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Stubs;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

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
        SaveGameHelper.Exit();
        Engine.Reset();
        try { Directory.Delete(_saveDir, true); } catch (IOException) { }
    }

    static VirtualMoneyPurchaseSO Item(string json)
    {
        var item = ScriptableObject.CreateInstance<VirtualMoneyPurchaseSO>();
        JsonUtility.FromJsonOverwrite(json, item);
        return item;
    }

    static void GiveCoins(GameCompletion gc, int coins)
    {
        gc.TransacProductPayout(new List<PayoutDefinition> { new PayoutDefinition { subtype = "coins", quantity = coins } });
    }

    [Fact]
    public void VirtualMoneyPurchaseTakesThePriceAndAddsThePayoutsOrChangesNothing()
    {
        GameCompletion gc = UserDataManager.GameCompletion;
        GiveCoins(gc, 100);
        int wood = gc.WoodStock;
        VirtualMoneyPurchaseSO hints = Item("{\"_iD\":\"hints\",\"_virtualMoneyType\":\"Coin\",\"_price\":30,\"_payouts\":["
            + "{\"PayoutType\":\"Booster_Hint\",\"Quantity\":2},{\"PayoutType\":\"GameModeToken_UnlimitedFlip\",\"Quantity\":1}]}");

        Assert.Equal(AttemptTransacResultEnum.Success, gc.AttemptTransacPurchaseVirtualMoneyItem(hints));
        Assert.Equal(70, gc.CoinStock);
        Assert.Equal(2, gc.HintBoostStock);
        Assert.Equal(1, gc.GameModeTokenCollection.TokenStock(GameModeTokenEnum.UnlimitedFlip));
        Assert.Equal(wood, gc.WoodStock);
        // The accepted purchase is on disk right away.
        Assert.Equal(70, SaveGameHelper.Load<GameCompletion>(SaveGameFormat.Binary, SaveGameContainer.File, ScriptableObjectsManager.Settings.SavedGameCompletionFileName).CoinStock);

        // Short of coins by one: refused, nothing moves.
        VirtualMoneyPurchaseSO dear = Item("{\"_iD\":\"dear\",\"_virtualMoneyType\":\"Coin\",\"_price\":71,\"_payouts\":[{\"PayoutType\":\"Booster_TimeFreeze\",\"Quantity\":1}]}");
        Assert.Equal(AttemptTransacResultEnum.NotEnoughVirtualMoney, gc.AttemptTransacPurchaseVirtualMoneyItem(dear));
        // Affordable but over the booster cap: refused, nothing moves either.
        VirtualMoneyPurchaseSO tooMany = Item("{\"_iD\":\"many\",\"_virtualMoneyType\":\"Coin\",\"_price\":1,\"_payouts\":[{\"PayoutType\":\"Booster_Hint\",\"Quantity\":"
            + (ScriptableObjectsManager.Settings.MaximumNbBoostersAllowed - 1) + "}]}");
        Assert.Equal(AttemptTransacResultEnum.ExceedMaximum, gc.AttemptTransacPurchaseVirtualMoneyItem(tooMany));
        Assert.Equal(70, gc.CoinStock);
        Assert.Equal(2, gc.HintBoostStock);
        Assert.Equal(0, gc.TimeFreezeBoostStock);
    }

    [Fact]
    public void UnpaidStorePurchaseLeavesProgressUnchanged()
    {
        InAppPurchaseLibrarySO library = Inspector.Asset<InAppPurchaseLibrarySO>();
        JsonUtility.FromJsonOverwrite("{\"_iD\":\"unlock_next_slot\",\"_payouts\":[{\"subtype\":\"coins\",\"quantity\":500}]}", library.UnlockNextSlot);
        ScriptableObjectsManager.InAppPurchaseLibrary = library;
        GameCompletion gc = UserDataManager.GameCompletion;
        GiveCoins(gc, 40);
        var go = Inspector.Create("Global Controllers", null, typeof(IAPManager), typeof(PurchaseController), typeof(PleaseWaitUIController),
            typeof(MessageBoxUIController), typeof(SoundManager), typeof(SoundHelper), typeof(MusicGenerator));
        var purchases = go.GetComponent<PurchaseController>();
        bool paid = false;
        purchases.OnProductPurchasedEvent += (s, e) => paid = true;
        go.GetComponent<IAPManager>().Init();
        Engine.Frame(1f / 30f);
        ServiceHost.Log.Clear();

        purchases.OnStoreBuyButtonClick(library.UnlockNextSlot);
        Engine.Run(1f);

        Assert.Contains(ServiceHost.Log, l => l.StartsWith("IAP purchase of unlock_next_slot failed"));
        Assert.False(paid);
        Assert.Equal(40, gc.CoinStock);
        Assert.Equal(0, gc.UnlockedDeckSlotIndex);
        Assert.False(gc.UserHasPayAtLeastOnce);
        UserDataManager.Load();
        Assert.Equal(40, UserDataManager.GameCompletion.CoinStock);
        Assert.False(UserDataManager.GameCompletion.UserHasPayAtLeastOnce);
    }

    [Fact]
    public void TutorialStepAdvancesOnlyWhenANormalGameEnds()
    {
        GameCompletion gc = UserDataManager.GameCompletion;
        GiveCoins(gc, 50);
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

    [Fact]
    public void TutorialResumesAtTheSavedStepReplayingOnlyThatStep()
    {
        GameCompletion gc = UserDataManager.GameCompletion;
        gc.Tuto.HasLearnedTrueUnicSelection = true; // a lesson of step 0
        gc.TransacEndOfNormalGame(10f, 0f, null);
        gc.Tuto.HasLearnedFlip = true; // learned during step 1, which was then left unfinished
        UserDataManager.SaveGameCompletion();

        UserDataManager.Load();
        Tutorial tuto = UserDataManager.GameCompletion.Tuto;
        Assert.Equal(1, tuto.Step);
        Assert.True(tuto.HasLearnedFlip);

        // Replaying the saved step, as the game screen does on entry, forgets only that step's lessons.
        tuto.ResetStep(tuto.Step);
        Assert.Equal(1, tuto.Step);
        Assert.False(tuto.HasLearnedFlip);
        Assert.True(tuto.HasLearnedTrueUnicSelection);
    }
}
