/*
 * Runs the shop's two purchase flows. Real-money store products go through the sibling IAPManager,
 * and in-game-currency items go through UserDataManager.GameCompletion. Awake gathers the sibling
 * components and subscribes to IAPManager's purchase, failure and restore events, and OnDestroy
 * unsubscribes from them. A store purchase shows the please-wait overlay, and the asynchronous
 * IAPManager callback hides it again, pays out, then either refreshes or closes the shop panel
 * before raising OnProductPurchasedEvent. A currency purchase is settled synchronously from the
 * transaction result. Both flows read the inspector-assigned shop panel's active state and filter
 * to decide whether the panel is refreshed, closed or opened.
 */
using DarkTonic.MasterAudio;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;

public class PurchaseController : MonoBehaviour
{

    public PurchaseController()
    {
    }

    #region Events

    /// <summary>
    /// Raised only after a currency purchase succeeds, whether or not the shop panel is open.
    /// </summary>
    public event EventHandler<VirtualMoneyPurchaseEventArgs> OnVirtualMoneyItemPurchasedEvent;
    private void RaiseOnVirtualMoneyItemPurchasedEvent(VirtualMoneyPurchaseEventArgs args)
    {
        if (OnVirtualMoneyItemPurchasedEvent != null)
        {
            OnVirtualMoneyItemPurchasedEvent(this, args);
        }
    }

    /// <summary>
    /// Raised only when a store purchase was paid out; an unrecognised product id with no payouts
    /// never raises it.
    /// </summary>
    public event EventHandler<ProductEventArgs> OnProductPurchasedEvent;
    private void RaiseOnProductPurchasedEvent(ProductEventArgs args)
    {
        if (OnProductPurchasedEvent != null)
        {
            OnProductPurchasedEvent(this, args);
        }
    }

    #endregion

    #region UnityMethods

    /// <summary>
    /// GetComponent only searches this GameObject, so SoundManager, PleaseWaitUIController,
    /// MessageBoxUIController and IAPManager must sit beside this component. The IAPManager
    /// handlers are attached here so purchase callbacks arrive for as long as this object lives.
    /// </summary>
    void Awake()
    {
        _soundManager = GetComponent<SoundManager>();
        _pleaseWaitUIController = GetComponent<PleaseWaitUIController>();
        _messageBoxUIController = GetComponent<MessageBoxUIController>();
        _iapManager = GetComponent<IAPManager>();
        _iapManager.OnProductPurchasedEvent += IAPManager_OnProductPurchasedEvent;
        _iapManager.OnProductPurchaseFailedEvent += IAPManager_OnProductPurchaseFailedEvent;
        _iapManager.OnPurchasesRestoredEvent += IAPManager_OnPurchasesRestoredEvent;
    }

    void OnDestroy()
    {
        _pleaseWaitUIController.Hide();
        // Unsubscribing stops IAPManager's event fields from keeping a reference to this destroyed
        // component and calling into it later.
        if (_iapManager != null)
        {
            _iapManager.OnProductPurchasedEvent -= IAPManager_OnProductPurchasedEvent;
            _iapManager.OnProductPurchaseFailedEvent -= IAPManager_OnProductPurchaseFailedEvent;
            _iapManager.OnPurchasesRestoredEvent -= IAPManager_OnPurchasesRestoredEvent;
        }
    }

    void Update()
    {
        // Escape closes the shop only while the panel is active and enabled, so the key does
        // nothing elsewhere.
        if (_shopUIController.isActiveAndEnabled && Input.GetKeyUp(KeyCode.Escape))
        {
            OnBackFromShopPanelButtonClick();
        }
    }

    /// <summary>
    /// Waits for IAPManager initialisation with the overlay shown. The counter is incremented
    /// before each one-second wait, so after the third wait nbTries is 3 and the coroutine gives up
    /// after about three seconds. The loop also ends as soon as InitStatus leaves Uninitialized,
    /// whatever the new state is.
    /// </summary>
    private IEnumerator DoCheckIAPManagerInitializationStatus()
    {
        if (_iapManager.InitStatus != IAPManagerInitStatusEnum.Initialized)
        {
            _pleaseWaitUIController.Show();
            _iapManager.Init();
            int nbTries = 0;
            while (_iapManager.InitStatus == IAPManagerInitStatusEnum.Uninitialized)
            {
                nbTries++;
                yield return new WaitForSeconds(1.0f);
                DebugHelper.LogWarning("IAP Manager is not yet initialized, waiting...", null);
                if (nbTries >= 3)
                {
                    _pleaseWaitUIController.Hide();
                    yield break;
                }
            }
            _pleaseWaitUIController.Hide();
        }
    }

    #endregion

    #region DoCoroutine

    /// <summary>
    /// Must be run through StartCoroutine. A timed-out initialisation check only ends that inner
    /// coroutine, so the panel is displayed afterwards in either case.
    /// </summary>
    public IEnumerator DoDisplayShop(ShopFilterEnum filter = ShopFilterEnum.NoFilter)
    {
        yield return StartCoroutine(DoCheckIAPManagerInitializationStatus());

        yield return StartCoroutine(_shopUIController.DoDisplayPanel(filter));
    }

    #endregion

    #region Methods

    void CloseShop()
    {
        _soundManager.PlayButtonSound();
        _shopUIController.HidePanel();
    }

    /// <summary>
    /// Returns null when IAPManager has no Product for the given asset, so callers must handle a
    /// missing price.
    /// </summary>
    public string GetStoreProductLocalizedPrice(InAppPurchaseSO iap)
    {
        Product product = _iapManager.GetProductFromIAP(iap);
        if (product != null)
        {
            return product.metadata.localizedPriceString;
        }
        return null;
    }

    void DisplayErrorMessageBox(string title, string message)
    {
        DebugHelper.LogError(title + " " + message);
        _messageBoxUIController.Show(title, message);
        _soundManager.PlayErrorSound();
    }
    #endregion

    #region InAppPurchaseMethods

    /// <summary>
    /// The overlay shown here is hidden only by the purchase success or failure handler.
    /// </summary>
    void AttemptPurchaseStoreProduct(InAppPurchaseSO iap)
    {
        _pleaseWaitUIController.Show();
        _iapManager.AttemptPurchaseProduct(_iapManager.GetProductFromIAP(iap));
    }

    /// <summary>
    /// The overlay is hidden first, so it clears even when the product id is not recognised.
    /// </summary>
    void IAPManager_OnProductPurchasedEvent(object sender, ProductEventArgs e)
    {
        _pleaseWaitUIController.Hide();
        Product product = e.Product;
        string productId = product.definition.id;
        
        List<PayoutDefinition> payoutDefinitions = product.definition.payouts.ToList();
        bool doCompleteTransaction = true;
        // When the store definition carries payouts, they are all handed to GameCompletion and the
        // id-based branches below are skipped.
        if (payoutDefinitions != null && payoutDefinitions.Count > 0)
        {
            DebugHelper.Log($"Purchase complete (ProductID:{productId}), paying out based on defined payouts");

            UserDataManager.GameCompletion.TransacProductPayout(payoutDefinitions);
        }
        else
        {
            DebugHelper.Log($"Purchase complete (ProductID:{productId}), paying out based on product definition id : {productId}");

            // Without payouts, the product id is matched against the purchase library's ids, and
            // each known id maps to exactly one GameCompletion transaction.
            if (productId == ScriptableObjectsManager.InAppPurchaseLibrary.UnlockNextSlot.ID)
            {
                UserDataManager.GameCompletion.TransacForceUnlockNextSlot();

                _messageBoxUIController.Toast(I2.Loc.ScriptLocalization.desc.new_slot_unlocked, ToastTypeEnum.NonBlocking, ToastPositionEnum.Top, 1f, 5f);
            }
            else if (productId == ScriptableObjectsManager.InAppPurchaseLibrary.IncreaseSkipperStockSize_1.ID)
            {
                UserDataManager.GameCompletion.TransacUpgradeSkipperStockSize(1);
            }
            else if (productId == ScriptableObjectsManager.InAppPurchaseLibrary.IncreaseSkipperStockSize_2.ID)
            {
                UserDataManager.GameCompletion.TransacUpgradeSkipperStockSize(2);
            }
            else if (productId == ScriptableObjectsManager.InAppPurchaseLibrary.UnlimitedTimeToken_ForXHours.ID)
            {
                UserDataManager.GameCompletion.TransacUnlockUnlimitedGameMode(GameModeTokenEnum.UnlimitedTime, false);
            }
            else if (productId == ScriptableObjectsManager.InAppPurchaseLibrary.UnlimitedFlipToken_ForXHours.ID)
            {
                UserDataManager.GameCompletion.TransacUnlockUnlimitedGameMode(GameModeTokenEnum.UnlimitedFlip, false);
            }
            else if (productId == ScriptableObjectsManager.InAppPurchaseLibrary.UnlimitedTimeToken_Forever.ID)
            {
                UserDataManager.GameCompletion.TransacUnlockUnlimitedGameMode(GameModeTokenEnum.UnlimitedTime, true);
            }
            else if (productId == ScriptableObjectsManager.InAppPurchaseLibrary.UnlimitedFlipToken_Forever.ID)
            {
                UserDataManager.GameCompletion.TransacUnlockUnlimitedGameMode(GameModeTokenEnum.UnlimitedFlip, true);
            }
            else
            {
                // An unknown id skips everything below: the shop UI is not updated, the paid-once
                // flag is not set and no event is raised.
                doCompleteTransaction = false;
                DebugHelper.LogError($"Purchase complete (ProductID:{productId}).ERROR paying out => Unmanaged product definition id.");
            }
        }


        if (doCompleteTransaction)
        {
            // Shop panel update rules. UnlockNextSlot always closes the panel. Under CoinsOnly,
            // every purchase closes it. Under a filter other than NoFilter, Boosters or CoinsOnly,
            // only the two skipper stock upgrades close it. For example,
            // IncreaseSkipperStockSize_1 under NoFilter refreshes the panel instead.
            if (_shopUIController.isActiveAndEnabled)
            {

                bool doCloseShopAfterPurchase = false;
                if (productId == ScriptableObjectsManager.InAppPurchaseLibrary.UnlockNextSlot.ID)
                {
                    doCloseShopAfterPurchase = true;
                }
                else if (_shopUIController.Filter != ShopFilterEnum.NoFilter && _shopUIController.Filter != ShopFilterEnum.Boosters)
                {
                    if (_shopUIController.Filter == ShopFilterEnum.CoinsOnly)
                    {
                        doCloseShopAfterPurchase = true;
                    }
                    else
                    {
                        if (productId == ScriptableObjectsManager.InAppPurchaseLibrary.IncreaseSkipperStockSize_1.ID
                    || productId == ScriptableObjectsManager.InAppPurchaseLibrary.IncreaseSkipperStockSize_2.ID)
                        {
                            doCloseShopAfterPurchase = true;
                        }
                    }
                }

                if (doCloseShopAfterPurchase)
                {
                    CloseShop();
                }
                else
                {
                    _shopUIController.PurchaseController_OnProductPurchased(product);
                }
            } 
            // Runs whether or not the shop panel was open, so purchases made outside the shop
            // still mark the user as paying and notify listeners.
            UserDataManager.GameCompletion.TransacUserHasPayAtLeastOnce();
            RaiseOnProductPurchasedEvent(new ProductEventArgs(product));
        }
    }

    void IAPManager_OnProductPurchaseFailedEvent(object sender, ProductPurchaseFailedEventArgs e)
    {
        _pleaseWaitUIController.Hide();
        // A failure with a Product shows its id, the store's reason and the store message. A
        // failure without one gets an untitled, localised connection message.
        if (e.Product != null)
        {
            DisplayErrorMessageBox("Purchase Failed", $"Product: {e.Product.definition.id}. Reason: {e.Reason.ToString()}. Store Message: {e.StoreMessage}");
        }
        else
        {
            DisplayErrorMessageBox(string.Empty, I2.Loc.ScriptLocalization.error.please_check_connection);
        }
        
    }

    #endregion

    #region VirtualMoneyPurchaseMethods

    void AttemptPurchaseVirtualMoneyItem(VirtualMoneyPurchaseSO virtualMoneyPurchase)
    {
        // GameCompletion performs the currency check and deduction; this method only reacts to the
        // result.
        AttemptTransacResultEnum outcome = UserDataManager.GameCompletion.AttemptTransacPurchaseVirtualMoneyItem(virtualMoneyPurchase);
        switch (outcome)
        {
            case AttemptTransacResultEnum.Success:
                // The RefillSkippers item additionally refills the skipper stock after the
                // successful transaction.
                if (virtualMoneyPurchase.ID == ScriptableObjectsManager.VirtualMoneyPurchaseLibrary.RefillSkippers.ID)
                {
                    UserDataManager.GameCompletion.SkipperStock.RefillSkippers();
                } 

                // Under NoFilter or Boosters, the open panel is refreshed. Any other filter closes
                // it, so a CoinsOnly visit ends after a purchase.
                if (_shopUIController.isActiveAndEnabled)
                {
                    if (_shopUIController.Filter == ShopFilterEnum.NoFilter || _shopUIController.Filter == ShopFilterEnum.Boosters)
                    {
                        _shopUIController.PurchaseController_OnVirtualMoneyItemPurchased(virtualMoneyPurchase);
                    }
                    else
                    {
                        CloseShop();
                    }
                }
                RaiseOnVirtualMoneyItemPurchasedEvent(new VirtualMoneyPurchaseEventArgs(virtualMoneyPurchase));
                break;
            case AttemptTransacResultEnum.NotEnoughVirtualMoney:
                // A coin shortfall either tells the open panel or opens the shop filtered to
                // coins. Every other currency gets a toast instead: Wood gets the wood text, and
                // any non-wood, non-coin currency gets the gold text.
                if (virtualMoneyPurchase.VirtualMoneyType == VirtualMoneyTypeEnum.Coin)
                {
                    if (_shopUIController.isActiveAndEnabled)
                    {
                        _shopUIController.PurchaseController_OnVirtualMoneyItemPurchaseFailed(virtualMoneyPurchase);
                    }
                    else
                    {
                        StartCoroutine(DoDisplayShop(ShopFilterEnum.CoinsOnly));
                    }
                }
                else
                {
                    string toastText = virtualMoneyPurchase.VirtualMoneyType == VirtualMoneyTypeEnum.Wood ? I2.Loc.ScriptLocalization.desc.refuse_buy_notenoughwood : I2.Loc.ScriptLocalization.desc.refuse_buy_notenoughgold;
                    _messageBoxUIController.Toast(toastText, ToastTypeEnum.NonBlocking, ToastPositionEnum.Top, 0, 3.2f);
                }
                break;
            // Any result besides Success and NotEnoughVirtualMoney falls through to the
            // maximum-reached toast.
            case AttemptTransacResultEnum.MaximumAlreadyReached:
            default:
                _messageBoxUIController.Toast(I2.Loc.ScriptLocalization.desc.refuse_buy_maximumreached, ToastTypeEnum.NonBlocking, ToastPositionEnum.Top, 0, 3.2f);
                break;
        }
    }

    #endregion

    #region UIButtons

    void IAPManager_OnPurchasesRestoredEvent(object sender, EventArgs e)
    {
        // The arguments are cast directly, so anything other than BoolEventArgs throws
        // InvalidCastException here.
        bool success = ((BoolEventArgs)e).Value;
        _pleaseWaitUIController.Hide();
        if (success)
        {
            _messageBoxUIController.Show(string.Empty, I2.Loc.ScriptLocalization.general.restore_successful);
        }
        else
        {
            DisplayErrorMessageBox(string.Empty, I2.Loc.ScriptLocalization.general.restore_failed);
        }
    }

    public void OnRestorePurchaseButtonClick()
    {
        _soundManager.PlayButtonSound();
        // The overlay stays up until IAPManager raises its restored event.
        _pleaseWaitUIController.Show();
        _iapManager.AttemptRestorePurchases();
    }

    public void OnBackFromShopPanelButtonClick()
    {
        CloseShop();
    }

    public void OnStoreBuyButtonClick(InAppPurchaseSO iap)
    {
        // The click is logged to analytics before the purchase attempt, so failed or cancelled
        // purchases are still counted.
        AnalyticsManager.LogStoreItemClickEvent(iap.ID);
        AttemptPurchaseStoreProduct(iap);
    }

    public void OnVirtualMoneyBuyButtonClick(VirtualMoneyPurchaseSO virtualMoneyPurchase)
    {
        AttemptPurchaseVirtualMoneyItem(virtualMoneyPurchase);
    }

    #endregion

    #region Fields

    /// <summary>
    /// Must be assigned in the inspector. Update and the purchase handlers dereference it without a
    /// null check.
    /// </summary>
    [SerializeField]
    private ShopUIController _shopUIController;

    /// <summary>
    /// The four component references are filled in Awake from the same GameObject.
    /// </summary>
    IAPManager _iapManager;
    PleaseWaitUIController _pleaseWaitUIController;
    MessageBoxUIController _messageBoxUIController;
    SoundManager _soundManager;

    #endregion

}
