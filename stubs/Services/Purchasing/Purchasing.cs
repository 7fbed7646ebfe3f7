// Stand-in for UnityEngine.Purchasing (IAP): configured products are listed, but billing is unavailable so every purchase fails and restore finds nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Stubs;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum AppStore { NotSpecified, GooglePlay, AmazonAppStore, CloudMoolah, SamsungApps, XiaomiMiPay, MacAppStore, AppleAppStore, WinRT, TizenStore, FacebookStore, fake }
    public enum FakeStoreUIMode { Default, StandardUser, DeveloperUser }
    public enum AppleStorePromotionVisibility { Default, Hide, Show }
    public enum CloudMoolahMode { Production, AlwaysSucceed, AlwaysFailed }
    public enum SamsungAppsMode { Production, AlwaysSucceed, AlwaysFail }
    public enum RestoreTransactionIDState { NoTransactionRestored, RestoreSucceed, RestoreFailed, NotKnown }
    public enum StoreSpecificPurchaseErrorCode { Unknown }

    [Serializable]
    public class PayoutDefinition
    {
        public string subtype = string.Empty;
        public double quantity;
    }

    public class ProductDefinition
    {
        public string id;
        public string storeSpecificId;
        public ProductType type;
        public bool enabled = true;
        public IEnumerable<PayoutDefinition> payouts = new List<PayoutDefinition>();
    }

    public class ProductMetadata
    {
        public string localizedPriceString = string.Empty;
        public decimal localizedPrice;
        public string isoCurrencyCode = string.Empty;
    }

    public class Product
    {
        public ProductDefinition definition;
        /// <summary>
        /// Metadata stays empty (no price string, no currency code, price 0), where Unity IAP fills
        /// it from the store's catalog.
        /// </summary>
        public ProductMetadata metadata = new ProductMetadata();
        public bool availableToPurchase = true;
        public string receipt;
    }

    public class ProductCollection
    {
        internal readonly List<Product> list = new List<Product>();
        public Product[] all => list.ToArray();
        public Product WithID(string id) => list.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    [Serializable]
    public class UnifiedReceipt
    {
        public string Payload;
    }

    [Serializable]
    public class UnityChannelPurchaseReceipt
    {
        public string storeSpecificId;
        public string transactionId;
        public string orderQueryToken;
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product, string payload);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RegisterPurchaseDeferredListener(Action<Product> callback);
        void SetStorePromotionVisibility(Product product, AppleStorePromotionVisibility visible);
        void RestoreTransactions(Action<bool> callback);
        void ContinuePromotionalPurchases();
    }

    public interface IMoolahExtension : IStoreExtension
    {
        void RestoreTransactionID(Action<RestoreTransactionIDState> result);
    }

    public interface ISamsungAppsExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IMicrosoftExtensions : IStoreExtension
    {
        void RestoreTransactions();
    }

    public interface IUnityChannelExtensions : IStoreExtension
    {
        string GetLastPurchaseError();
    }

    public interface ITransactionHistoryExtensions : IStoreExtension
    {
        StoreSpecificPurchaseErrorCode GetLastStoreSpecificPurchaseErrorCode();
        PurchaseFailureDescription GetLastPurchaseFailureDescription();
    }

    public interface IMicrosoftConfiguration : IStoreConfiguration { bool useMockBillingSystem { get; set; } }

    public interface IMoolahConfiguration : IStoreConfiguration
    {
        string appKey { get; set; }
        string hashKey { get; set; }
        void SetMode(CloudMoolahMode mode);
    }

    public interface IUnityChannelConfiguration : IStoreConfiguration { bool fetchReceiptPayloadOnPurchase { get; set; } }

    public interface ISamsungAppsConfiguration : IStoreConfiguration { void SetMode(SamsungAppsMode mode); }

    public interface ITizenStoreConfiguration : IStoreConfiguration { void SetGroupId(string group); }

    public interface IAppleConfiguration : IStoreConfiguration { void SetApplePromotionalPurchaseInterceptorCallback(Action<Product> callback); }

    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly Dictionary<string, string> _ids = new Dictionary<string, string>();

        public void Add(string id, params AppStore[] stores)
        {
            foreach (var s in stores) _ids[s.ToString()] = id;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => _ids.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _ids.GetEnumerator();
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private static readonly StandardPurchasingModule _instance = new StandardPurchasingModule();
        public static StandardPurchasingModule Instance() => _instance;
        public FakeStoreUIMode useFakeStoreUIMode { get; set; }
        /// <summary>
        /// Always NotSpecified, where Unity IAP's module reports the store of the current platform.
        /// </summary>
        public AppStore appStore => AppStore.NotSpecified;
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        private readonly StoreStandIn _store = new StoreStandIn();

        /// <summary>
        /// The modules are ignored; each call returns a fresh builder.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();

        public T Configure<T>() where T : IStoreConfiguration => (T)(object)_store;

        /// <summary>
        /// storeIDs is ignored: storeSpecificId is always id, where Unity IAP takes the ID listed
        /// for the current store.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs, IEnumerable<PayoutDefinition> payouts)
        {
            products.Add(new ProductDefinition { id = id, storeSpecificId = id, type = type, payouts = payouts?.ToList() ?? new List<PayoutDefinition>() });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new StoreStandIn();
            foreach (var d in builder.products) store.products.list.Add(new Product { definition = d });
            ServiceHost.Record("IAP initialized with " + builder.products.Count + " products (billing unavailable)");
            // Initialization succeeds synchronously, even with no products, where Unity IAP
            // answers later and calls OnInitializeFailed when no product is available.
            listener.OnInitialized(store, store);
            store.listener = listener;
        }
    }

    internal class StoreStandIn : IStoreController, IExtensionProvider, IAppleExtensions, IMoolahExtension, ISamsungAppsExtensions,
        IMicrosoftExtensions, IUnityChannelExtensions, ITransactionHistoryExtensions, IMicrosoftConfiguration, IMoolahConfiguration,
        IUnityChannelConfiguration, ISamsungAppsConfiguration, ITizenStoreConfiguration, IAppleConfiguration
    {
        internal IStoreListener listener;
        private PurchaseFailureDescription _lastFailure;

        public ProductCollection products { get; } = new ProductCollection();

        /// <summary>
        /// OnPurchaseFailed runs before this method returns, not later as it would from a real
        /// store.
        /// </summary>
        public void InitiatePurchase(Product product, string payload)
        {
            ServiceHost.Record("IAP purchase of " + product.definition.id + " failed: billing unavailable");
            _lastFailure = new PurchaseFailureDescription(product.definition.id, PurchaseFailureReason.PurchasingUnavailable, "Billing is not available");
            listener?.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable);
        }

        /// <summary>
        /// Any requested extension is this same object, whatever the platform.
        /// </summary>
        public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;

        public void RegisterPurchaseDeferredListener(Action<Product> callback) { }
        public void SetStorePromotionVisibility(Product product, AppleStorePromotionVisibility visible) { }
        public void ContinuePromotionalPurchases() { }

        /// <summary>
        /// Reports false, where Apple's restore reports true once it completes even if nothing was
        /// restored.
        /// </summary>
        public void RestoreTransactions(Action<bool> callback)
        {
            ServiceHost.Record("IAP restore: billing unavailable, nothing restored");
            callback?.Invoke(false);
        }

        public void RestoreTransactionID(Action<RestoreTransactionIDState> result) => result?.Invoke(RestoreTransactionIDState.RestoreFailed);
        public void RestoreTransactions() => ServiceHost.Record("IAP restore: billing unavailable, nothing restored");
        public string GetLastPurchaseError() => string.Empty;
        public StoreSpecificPurchaseErrorCode GetLastStoreSpecificPurchaseErrorCode() => StoreSpecificPurchaseErrorCode.Unknown;
        /// <summary>
        /// Null until a purchase has been attempted on this store.
        /// </summary>
        public PurchaseFailureDescription GetLastPurchaseFailureDescription() => _lastFailure;

        public bool useMockBillingSystem { get; set; }
        public string appKey { get; set; }
        public string hashKey { get; set; }
        public void SetMode(CloudMoolahMode mode) { }
        public bool fetchReceiptPayloadOnPurchase { get; set; }
        public void SetMode(SamsungAppsMode mode) { }
        public void SetGroupId(string group) { }
        public void SetApplePromotionalPurchaseInterceptorCallback(Action<Product> callback) { }
    }
}

namespace UnityEngine.Purchasing.Extension
{
    public interface IStoreExtension { }
    public interface IStoreConfiguration { }
    public interface IPurchasingModule { }

    public class PurchaseFailureDescription
    {
        public PurchaseFailureDescription(string productId, PurchaseFailureReason reason, string message)
        {
            this.productId = productId;
            this.reason = reason;
            this.message = message;
        }

        public string productId { get; }
        public PurchaseFailureReason reason { get; }
        public string message { get; }
    }
}
