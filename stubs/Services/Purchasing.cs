// Stand-in for Unity IAP (UnityEngine.Purchasing; no store here): a billing stand-in that initializes, declines every purchase and fails restores.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum FakeStoreUIMode { Default, StandardUser, DeveloperUser }
    public enum AndroidStore { NotSpecified, GooglePlay, AmazonAppStore, CloudMoolah, SamsungApps, XiaomiMiPay }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum RestoreTransactionIDState { NoTransactionToRestore, RestoreSucceed, RestoreFailed, NotKnown }

    public interface IStoreExtension { }
    public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }
    public interface IMicrosoftExtensions : IStoreExtension { void RestoreTransactions(); }
    public interface ISamsungAppsExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }
    public interface IMoolahExtension : IStoreExtension { void RestoreTransactionID(Action<RestoreTransactionIDState> result); }

    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public class ProductDefinition
    {
        public string id;
        public ProductType type;
        public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
    }

    public class Product
    {
        public ProductDefinition definition;
    }

    public class ProductCollection
    {
        internal List<Product> list = new List<Product>();
        public Product[] all { get { return list.ToArray(); } }
        public Product WithID(string id) { return list.Find(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }
        public PurchaseEventArgs(Product p) { purchasedProduct = p; }
    }

    public class IDs
    {
        /// <summary>
        /// Store-specific ids are ignored here; in Unity IAP they map the product to its id in each
        /// named store.
        /// </summary>
        public void Add(string id, params string[] stores) { }
    }

    public class StandardPurchasingModule
    {
        static StandardPurchasingModule instance;
        public FakeStoreUIMode useFakeStoreUIMode;
        public AndroidStore androidStore = AndroidStore.GooglePlay;
        public static StandardPurchasingModule Instance() { return instance ?? (instance = new StandardPurchasingModule()); }
    }

    public class ConfigurationBuilder
    {
        internal List<ProductDefinition> products = new List<ProductDefinition>();
        /// <summary>
        /// The module and any further arguments are ignored, and each call gives a new empty
        /// builder.
        /// </summary>
        public static ConfigurationBuilder Instance(StandardPurchasingModule module, params object[] more) { return new ConfigurationBuilder(); }
        public ConfigurationBuilder AddProduct(string id, ProductType type) { return AddProduct(id, type, null); }
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    [Serializable]
    public class StoreID
    {
        public string store;
        public string id;
    }

    [Serializable]
    public class ProductCatalogItem
    {
        public string id;
        public ProductType type;
        public List<StoreID> storeIDs;
        public List<StoreID> allStoreIDs { get { return storeIDs ?? (storeIDs = new List<StoreID>()); } }
    }

    // Read from Assets/Resources/IAPProductCatalog.json: {"allProducts": [{"id": "...", "type": 1, "storeIDs": [{"store": "GooglePlay", "id": "..."}]}, ...]}; type 0 Consumable, 1 NonConsumable; storeIDs optional.
    [Serializable]
    public class ProductCatalog
    {
        public List<ProductCatalogItem> allProducts = new List<ProductCatalogItem>();

        public static ProductCatalog LoadDefaultCatalog()
        {
            var asset = Resources.Load<TextAsset>("IAPProductCatalog");
            return asset == null ? new ProductCatalog() : JsonUtility.FromJson<ProductCatalog>(asset.text);
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// Calls OnInitialized synchronously before returning and never calls OnInitializeFailed,
        /// unlike Unity IAP, which reports back asynchronously once the store answers.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Debug.Log("Purchasing: initialize with " + builder.products.Count + " products");
            var store = new FakeStore(listener);
            foreach (var d in builder.products)
            {
                store.collection.list.Add(new Product { definition = d });
            }
            listener.OnInitialized(store, store);
        }
    }

    class FakeStore : IStoreController, IExtensionProvider, IAppleExtensions, IMicrosoftExtensions, ISamsungAppsExtensions, IMoolahExtension
    {
        IStoreListener listener;
        internal ProductCollection collection = new ProductCollection();
        public FakeStore(IStoreListener listener) { this.listener = listener; }
        public ProductCollection products { get { return collection; } }

        /// <summary>
        /// Every purchase fails at once with PaymentDeclined, even for an unknown id, so
        /// ProcessPurchase is never reached; Unity IAP starts the store's purchase flow.
        /// </summary>
        public void InitiatePurchase(string productId)
        {
            Debug.Log("Purchasing: purchase " + productId + " declined (PaymentDeclined)");
            var p = collection.WithID(productId) ?? new Product { definition = new ProductDefinition(productId, ProductType.Consumable) };
            listener.OnPurchaseFailed(p, PurchaseFailureReason.PaymentDeclined);
        }

        /// <summary>
        /// Gives this object for every extension type, while Unity IAP returns only the active
        /// store's extensions.
        /// </summary>
        public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }
        /// <summary>
        /// Restores always report failure here, whatever was bought.
        /// </summary>
        public void RestoreTransactions(Action<bool> callback) { Debug.Log("Purchasing: restore failed"); callback?.Invoke(false); }
        public void RestoreTransactions() { Debug.Log("Purchasing: restore failed"); }
        public void RestoreTransactionID(Action<RestoreTransactionIDState> result) { Debug.Log("Purchasing: restore failed"); result?.Invoke(RestoreTransactionIDState.RestoreFailed); }
    }
}
