using System;
using Assets.SimpleAndroidNotifications;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Store;
using UnityEngine.Purchasing.Extension;
using UnityEngine.Purchasing.Security;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Inspired from Unity's BasicMobilePurchasing sample : https://docs.unity3d.com/Manual/UnityIAPBasicMobilePurchasing.html
/// </summary>
public class IAPManager : MonoBehaviour, IStoreListener
{
    private IStoreController _storeController;

    private IAppleExtensions _appleExtensions;
    private IMoolahExtension _moolahExtensions;
    private ISamsungAppsExtensions _samsungExtensions;
    private IMicrosoftExtensions _microsoftExtensions;
    private IUnityChannelExtensions _unityChannelExtensions;
    private ITransactionHistoryExtensions _transactionHistoryExtensions;

    private bool _isGooglePlayStoreSelected;
    private bool _isSamsungAppsStoreSelected;
    private bool _isCloudMoolahStoreSelected;
    private bool _isUnityChannelSelected;
    private bool _isLoggedIn;
    private UnityChannelLoginHandler _unityChannelLoginHandler;

    // Note: On Unity Editor, force this to true to test payloads and receipts on the Editor
    private bool _fetchReceiptPayloadOnPurchase;

    private bool _purchaseInProgress;

    private CrossPlatformValidator _validator;

    private IAPManagerInitStatusEnum _initStatus;
        
    // events
    public event EventHandler<ProductEventArgs> OnProductPurchasedEvent;

    private void RaiseOnProductPurchasedEvent(ProductEventArgs args)
    {
        OnProductPurchasedEvent?.Invoke(this, args);
    }
        
    public event EventHandler<ProductPurchaseFailedEventArgs> OnProductPurchaseFailedEvent;

    private void RaiseOnProductPurchaseFailedEvent(ProductPurchaseFailedEventArgs args)
    {
        OnProductPurchaseFailedEvent?.Invoke(this, args);
    }
        
    public event EventHandler<BoolEventArgs> OnPurchasesRestoredEvent;

    private void RaiseOnPurchasesRestoredEvent(BoolEventArgs args)
    {
        OnPurchasesRestoredEvent?.Invoke(this, args);
    }

    #region UnityEvents

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        _initStatus = IAPManagerInitStatusEnum.Initialized;
            
        _storeController = controller;

        _appleExtensions = extensions.GetExtension<UnityEngine.Purchasing.IAppleExtensions>();
        _samsungExtensions = extensions.GetExtension<ISamsungAppsExtensions>();
        _moolahExtensions = extensions.GetExtension<IMoolahExtension>();
        _microsoftExtensions = extensions.GetExtension<IMicrosoftExtensions>();
        _unityChannelExtensions = extensions.GetExtension<IUnityChannelExtensions>();
        _transactionHistoryExtensions = extensions.GetExtension<ITransactionHistoryExtensions>();

        _appleExtensions.RegisterPurchaseDeferredListener(OnDeferred);

        foreach (var product in controller.products.all)
        {
            if (product.availableToPurchase)
            {
                _appleExtensions.SetStorePromotionVisibility(product, AppleStorePromotionVisibility.Show);
            }
        }
    }

    #region modelling

    [Serializable]
    public class UnityChannelPurchaseError
    {
        public string error;
        public UnityChannelPurchaseInfo purchaseInfo;
    }

    [Serializable]
    public class UnityChannelPurchaseInfo
    {
        // Always present
        public string productCode;
        public string gameOrderId;
        public string orderQueryToken;
    }

    private class UnityChannelLoginHandler : ILoginListener
    {
        internal Action initializeSucceededAction;
        internal Action<string> initializeFailedAction;
        internal Action<UserInfo> loginSucceededAction;
        internal Action<string> loginFailedAction;

        public void OnInitialized()
        {
            initializeSucceededAction();
        }

        public void OnInitializeFailed(string message)
        {
            initializeFailedAction(message);
        }

        public void OnLogin(UserInfo userInfo)
        {
            loginSucceededAction(userInfo);
        }

        public void OnLoginFailed(string message)
        {
            loginFailedAction(message);
        }
    }

    #endregion

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        DebugHelper.Log("Purchase OK: " + e.purchasedProduct.definition.id);
        DebugHelper.Log("Receipt: " + e.purchasedProduct.receipt);
            
        _purchaseInProgress = false;

        if (_isUnityChannelSelected)
        {
            UnifiedReceipt unifiedReceipt = JsonUtility.FromJson<UnifiedReceipt>(e.purchasedProduct.receipt);
            if (unifiedReceipt != null && !string.IsNullOrEmpty(unifiedReceipt.Payload))
            {
                UnityChannelPurchaseReceipt unityChannelPurchaseReceipt =
                    JsonUtility.FromJson<UnityChannelPurchaseReceipt>(unifiedReceipt.Payload);
                Debug.LogFormat(
                    "UnityChannel receipt: storeSpecificId = {0}, transactionId = {1}, orderQueryToken = {2}",
                    unityChannelPurchaseReceipt.storeSpecificId, unityChannelPurchaseReceipt.transactionId,
                    unityChannelPurchaseReceipt.orderQueryToken);
            }
        }

        // On the Google Play app store, validate the receipt
        if (_isGooglePlayStoreSelected || (_isUnityChannelSelected && _fetchReceiptPayloadOnPurchase) ||
            Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer ||
            Application.platform == RuntimePlatform.tvOS)
        {
            try
            {
                // On Google Play, result has a single product ID. (On the Unity alternate app store, result can also have multiple Product IDs)
                IPurchaseReceipt[] result = _validator.Validate(e.purchasedProduct.receipt);

                foreach (var productReceipt in result)
                {
                    // Skip receipt if this is for a different product than the one we are purchasing.
                    // purchasedProduct.receipt may contain multiple receipts for Unity first party IAP and
                    // multiple product ids for alternate stores.
                    if (productReceipt.productID != e.purchasedProduct.definition.id)
                    {
                        DebugHelper.Log("Skipping " + productReceipt.productID + " as it's different from purchased product (" + e.purchasedProduct.definition.id + ")",true);
                        continue;
                    }
                        
                    DebugHelper.Log("purchaseDate=" + productReceipt.purchaseDate);
                    DebugHelper.Log("transactionID=" + productReceipt.transactionID);

                    if (productReceipt is GooglePlayReceipt google)
                    {
                    }

                    // Your UnityChannel product's valid Product types are Consumable or Non-Consumable only
                    // UnityChannel handles Subscriptions on it's own, skipping them here.
                    if (productReceipt is UnityChannelReceipt unityChannel)
                    {
                    }

                    if (productReceipt is AppleInAppPurchaseReceipt apple)
                    {
                    }
                }
            }
            catch (IAPSecurityException ex)
            {
                DebugHelper.LogError("Invalid receipt, not unlocking content. " + ex);
                OnProductPurchaseFailedEvent?.Invoke(this,
                    new ProductPurchaseFailedEventArgs(e.purchasedProduct,PurchaseFailureReason.SignatureInvalid,"Invalid transaction receipt"));
                return PurchaseProcessingResult.Complete;
            }
        }

        OnProductPurchasedEvent?.Invoke(this,new ProductEventArgs(e.purchasedProduct));
            
        AnalyticsManager.LogIAPTransactionEvent(e.purchasedProduct.definition.id,e.purchasedProduct.metadata.localizedPrice,e.purchasedProduct.metadata.isoCurrencyCode,e.purchasedProduct.receipt);

        // Allow any other other event listeners to process the purchase event, for example Requesting ad display if the purchased product is NoAds
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product item, PurchaseFailureReason r)
    {
        DebugHelper.Log("Purchase failed: " + item.definition.id);
        DebugHelper.Log(r);

        // Detailed debugging information
        DebugHelper.Log("Store specific error code: " + _transactionHistoryExtensions.GetLastStoreSpecificPurchaseErrorCode());
        if (_transactionHistoryExtensions.GetLastPurchaseFailureDescription() != null)
        {
            DebugHelper.Log("Purchase failure description message: " + _transactionHistoryExtensions.GetLastPurchaseFailureDescription().message);
        }

        if (_isUnityChannelSelected)
        {
            string lastPurchaseError = _unityChannelExtensions.GetLastPurchaseError();
            UnityChannelPurchaseError unityChannelPurchaseError =
                JsonUtility.FromJson<UnityChannelPurchaseError>(lastPurchaseError);
            if (unityChannelPurchaseError != null && unityChannelPurchaseError.purchaseInfo != null)
            {
                UnityChannelPurchaseInfo purchaseInfo = unityChannelPurchaseError.purchaseInfo;
                Debug.LogFormat(
                    "UnityChannel purchaseInfo: productCode = {0}, gameOrderId = {1}, orderQueryToken = {2}",
                    purchaseInfo.productCode, purchaseInfo.gameOrderId, purchaseInfo.orderQueryToken);
            }

            if (r == PurchaseFailureReason.DuplicateTransaction)
            {
                DebugHelper.Log("Duplicate transaction detected, unlock this item");
            }
        }

        _purchaseInProgress = false;
            
        RaiseOnProductPurchaseFailedEvent(new ProductPurchaseFailedEventArgs(item,r,_transactionHistoryExtensions.GetLastPurchaseFailureDescription()?.message));
    }
        
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        _initStatus = IAPManagerInitStatusEnum.InitializeFailed;
            
        DebugHelper.Log("Billing failed to initialize!");
        switch (error)
        {
            case InitializationFailureReason.AppNotKnown:
                DebugHelper.LogError("Is your App correctly uploaded on the relevant publisher console?");
                break;
            case InitializationFailureReason.PurchasingUnavailable:
                DebugHelper.Log("Billing disabled!");
                break;
            case InitializationFailureReason.NoProductsAvailable:
                DebugHelper.Log("No products available for purchase!");
                break;
        }
    }

    #endregion

    #region Public methods
        
    public void Init()
    {
        // Create a builder, first passing in a suite of Unity provided stores.
        var module = StandardPurchasingModule.Instance();
        module.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;
            
        var builder = ConfigurationBuilder.Instance(module);
            
        // Microsoft IAP simulated mode disabled (when enabled, it returns cached product information and
        // pretends purchases were successful - even on an uninstalled app).
        builder.Configure<IMicrosoftConfiguration>().useMockBillingSystem = false;

        // Check if google play AppStore is selected
        _isGooglePlayStoreSelected = (Application.platform == RuntimePlatform.Android && module.appStore == AppStore.GooglePlay);

        // Cloud Moolah AppStore configuration
        // AppKey and HashKey must be populated into the RMB product
        builder.Configure<IMoolahConfiguration>().appKey = "YOUR_MOOLAH_APP_KEY";
        builder.Configure<IMoolahConfiguration>().hashKey = "YOUR_MOOLAH_HASH_KEY";
        builder.Configure<IMoolahConfiguration>().SetMode(CloudMoolahMode.AlwaysSucceed);
        _isCloudMoolahStoreSelected = (Application.platform == RuntimePlatform.Android && module.appStore == AppStore.CloudMoolah);

        // Unity Channel
        _isUnityChannelSelected = (Application.platform == RuntimePlatform.Android && module.appStore == AppStore.XiaomiMiPay);
        builder.Configure<IUnityChannelConfiguration>().fetchReceiptPayloadOnPurchase = _fetchReceiptPayloadOnPurchase;

        // Adding products to the builder
        foreach (var iap in ScriptableObjectsManager.InAppPurchaseLibrary.GetAllValidIAPs())
        {
            builder.AddProduct(iap.ID, iap.ProductType, new IDs() {{iap.AppStoreID, AppStore.AppleAppStore},{iap.GooglePlayID, AppStore.GooglePlay}}, iap.Payouts);
        }

        // Samsung sandbox mode  *DISABLE THIS WHEN BUILDING FOR PROD*
        builder.Configure<ISamsungAppsConfiguration>().SetMode(SamsungAppsMode.AlwaysSucceed);

        _isSamsungAppsStoreSelected = (Application.platform == RuntimePlatform.Android && module.appStore == AppStore.SamsungApps);

        builder.Configure<ITizenStoreConfiguration>().SetGroupId("YOUR_TIZEN_GROUP_ID");
            
        // Rajout d'un handler pour les promoted IAPs
        builder.Configure<IAppleConfiguration>().SetApplePromotionalPurchaseInterceptorCallback(OnPromotionalPurchase);


        /////
        // https://docs.unity3d.com/Manual/UnityIAPValidatingReceipts.html
        // Unity IAP's receipt validation obfuscation feature uses the Google Play Receipt Google Play Receipt class (Package com.android.vending.billing.InAppBillingService.C) 
        // and Apple Receipt classes (Package, including AppleInAppPurchaseReceipt class receipts for in-app purchases) to represent platform-specific receipts that Unity IAP returns to your app.
        // If you need to validate Google Play receipts, Unity highly recommends implementing server-side receipt validation for the enhanced security features Google Play provides, 
        // rather than using this client-side receipt validation. Use the Google Play Developer API to perform server-side receipt validation.

        // obfuscated tangle data obtenue en lancant l'appli. en mode release.

        var appId = Application.identifier;
        _validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), UnityChannelTangle.Data(), appId);
            
        void InitializeUnityIap()
        {
            UnityPurchasing.Initialize(this, builder); // this calls OnInitialized(IStoreController controller, IExtensionProvider extensions) method
        }
            
        if (_isUnityChannelSelected)
        {
            var appInfo = new AppInfo
            {
                appId = "abc123appId",
                appKey = "efg456appKey",
                clientId = "hij789clientId",
                clientKey = "klm012clientKey",
                debug = false,
            };

            _unityChannelLoginHandler = new UnityChannelLoginHandler
            {
                initializeFailedAction = (string message) =>
                {
                    DebugHelper.LogError("Failed to initialize and login to UnityChannel: " + message);
                },
                initializeSucceededAction = () =>
                {
                    InitializeUnityIap();
                }
            };

            StoreService.Initialize(appInfo, _unityChannelLoginHandler);
        }
        else
        {
            InitializeUnityIap();
        }
    }
        
    public Product GetProductFromIAP(InAppPurchaseSO iap)
    {
        if (iap.IsObsolete) return null;

        if (_storeController != null) return _storeController.products.WithID(iap.ID);

        DebugHelper.LogWarning("CANNOT GetProductFromIAP(" + iap.ID + "). Purchasing is not initialized");
        return null;
    }

    // 1. Start purchase: is the first entry point to the flow
    // 2. Transaction started: then user starts purchase (meaning that purchase is enabled)
    // 3. Transaction ended: when requested or not
    // 3.a Transaction complete: having confirmed the transaction
    // 3.b Timeout: the transaction was never confirmed within a certain timeframe (before request for example is cancelled)

    public void AttemptPurchaseProduct(Product product)
    {
        if (product == null)
        {
            DebugHelper.LogError("PurchaseProduct Failed. product is NULL");
            RaiseOnProductPurchaseFailedEvent(new ProductPurchaseFailedEventArgs(product,PurchaseFailureReason.Unknown,"Product is NULL"));
            return;
        }

        if (_purchaseInProgress)
        {
            DebugHelper.Log("Please wait, purchase in progress");
            RaiseOnProductPurchaseFailedEvent(new ProductPurchaseFailedEventArgs(product,PurchaseFailureReason.Unknown,"Please wait, previous purchase still in progress"));
            return;
        }

        if (_storeController == null)
        {
            DebugHelper.LogError("Purchasing is not initialized");
            RaiseOnProductPurchaseFailedEvent(new ProductPurchaseFailedEventArgs(product,PurchaseFailureReason.Unknown,"Purchasing is not initialized"));
            return;
        }

        if (!product.availableToPurchase)
        {
            DebugHelper.LogError("Product not available to purchase");
            RaiseOnProductPurchaseFailedEvent(new ProductPurchaseFailedEventArgs(product,PurchaseFailureReason.ProductUnavailable,"Product not available to purchase"));
            return;
        }

        if (NeedLoginButton() && !_isLoggedIn)
        {
            DebugHelper.LogWarning("Purchase notifications will not be forwarded server-to-server. Login incomplete.");
        }

        _purchaseInProgress = true;
            
        // Initiates the purchase. The result is asynchronous and comes back through ProcessPurchase or OnPurchaseFailed.
        _storeController.InitiatePurchase(product, "aDemoDeveloperPayload");
        
    }

    public void AttemptRestorePurchases()
    {
        if (_isCloudMoolahStoreSelected)
        {
            if (!_isLoggedIn)
            {
                // ... Login has not succeeded yet, so purchase restoration must wait.
                DebugHelper.LogError("CloudMoolah purchase restoration aborted. Login incomplete.");
            }
            else
            {
                // ... At which point restoration can proceed.
                _moolahExtensions.RestoreTransactionID((RestoreTransactionIDState restoreTransactionIDState) =>
                {
                    // The first phase of restoration. If no more responses are received on ProcessPurchase then
                    // no purchases are available to be restored.
                    DebugHelper.Log("restoreTransactionIDState = " + restoreTransactionIDState.ToString());

                    bool success = restoreTransactionIDState != RestoreTransactionIDState.RestoreFailed &&
                                   restoreTransactionIDState != RestoreTransactionIDState.NotKnown;
                    OnTransactionsRestored(success);
                });
            }
        }
        else if (_isSamsungAppsStoreSelected)
        {
            _samsungExtensions.RestoreTransactions(OnTransactionsRestored);
        }
        // Only works for UWP (Windows Store app) and Windows Standalone
        else if (Application.platform == RuntimePlatform.WSAPlayerARM || Application.platform == RuntimePlatform.WSAPlayerX64 || Application.platform == RuntimePlatform.WSAPlayerX86) {
            _microsoftExtensions.RestoreTransactions();
        }
        else
        {
            _appleExtensions.RestoreTransactions(OnTransactionsRestored);
        }
    }
    #endregion

    #region Private methods

    private void OnTransactionsRestored(bool success)
    {
        if (success)
        {
            DebugHelper.Log("Transactions restored succesfully");
        }
        else
        {
            DebugHelper.Log("Transactions restore was NOT successful");
        }

        RaiseOnPurchasesRestoredEvent(new BoolEventArgs(success));
    }

    private void OnDeferred(Product item)
    {
        DebugHelper.Log("Purchase deferred: " + item.definition.id);
    }

    private void OnPromotionalPurchase(Product item)
    {
        DebugHelper.Log("Attempted promotional purchase: " + item.definition.id);
        StartCoroutine(ContinuePromotionalPurchases());
    }

    private IEnumerator ContinuePromotionalPurchases()
    {
        // Wait 5 seconds before continuing the promotional purchase.
        DebugHelper.Log("Continuing promotional purchases in 5 seconds");
        yield return new WaitForSeconds(5f);

        DebugHelper.Log("Continuing promotional purchases now");
        _appleExtensions.ContinuePromotionalPurchases();
    }

    private bool NeedRestoreButton()
    {
        return Application.platform == RuntimePlatform.IPhonePlayer ||
               Application.platform == RuntimePlatform.OSXPlayer ||
               Application.platform == RuntimePlatform.tvOS ||
               Application.platform == RuntimePlatform.WSAPlayerARM ||
               Application.platform == RuntimePlatform.WSAPlayerX64 ||
               Application.platform == RuntimePlatform.WSAPlayerX86 ||
               _isSamsungAppsStoreSelected ||
               _isCloudMoolahStoreSelected;
    }

    private bool NeedLoginButton()
    {
        return _isUnityChannelSelected;
    }

    private bool NeedValidateButton()
    {
        return _isUnityChannelSelected;
    }

    // only used for testing purposes
    private void LogProductDefinitions()
    {
        var products = _storeController.products.all;
        foreach (var product in products)
        {
            DebugHelper.Log(string.Format("id: {0}\nstore-specific id: {1}\ntype: {2}\nenabled: {3}\n", product.definition.id, product.definition.storeSpecificId, product.definition.type.ToString(), product.definition.enabled ? "enabled" : "disabled"));
        }
    }
        
    #endregion
        
    #region Properties

    public IAPManagerInitStatusEnum InitStatus => _initStatus;

    #endregion
}
