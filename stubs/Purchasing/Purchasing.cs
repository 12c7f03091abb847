// Stand-in for Unity IAP: the billing service, which answers unpaid.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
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
        void InitiatePurchase(string productId, string payload);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>();
    }

    public interface IAppleExtensions
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IMicrosoftExtensions
    {
        void RestoreTransactions();
    }

    public interface ISamsungAppsExtensions
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IMoolahExtension
    {
        void RestoreTransactionID(Action<RestoreTransactionIDState> result);
    }

    public enum RestoreTransactionIDState
    {
        NoTransactions
    }

    public interface IGooglePlayConfiguration
    {
        void SetPublicKey(string key);
    }

    public enum ProductType
    {
        NonConsumable = 1
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

    public enum PurchaseFailureReason
    {
        ProductUnavailable,
        PaymentDeclined
    }

    public enum PurchaseProcessingResult
    {
        Complete = 0
    }

    public enum AppStore
    {
        GooglePlay,
        SamsungApps,
        MoolahAppStore
    }

    public enum FakeStoreUIMode
    {
        Default
    }

    public class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }

    public class IDs : IEnumerable
    {
        readonly List<KeyValuePair<string, string>> ids = new List<KeyValuePair<string, string>>();

        public void Add(string id, string store)
        {
            ids.Add(new KeyValuePair<string, string>(id, store));
        }

        public IEnumerator GetEnumerator()
        {
            return ids.GetEnumerator();
        }
    }

    public class ProductDefinition
    {
        public string id { get; private set; }

        internal ProductDefinition(string id)
        {
            this.id = id;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public bool availableToPurchase { get; private set; }

        // Nothing is ever bought here, so no product holds a receipt.
        public bool hasReceipt { get { return false; } }
        public string receipt { get { return null; } }

        internal Product(string id, bool availableToPurchase)
        {
            definition = new ProductDefinition(id);
            this.availableToPurchase = availableToPurchase;
        }
    }

    public class ProductCollection
    {
        readonly Product[] products;

        internal ProductCollection(Product[] products)
        {
            this.products = products;
        }

        public Product[] all { get { return products; } }

        public Product WithID(string id)
        {
            foreach (var p in products)
            {
                if (p.definition.id == id)
                    return p;
            }
            return null;
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        internal PurchaseEventArgs(Product product)
        {
            purchasedProduct = product;
        }
    }

    public class StandardPurchasingModule
    {
        static StandardPurchasingModule instance;

        public static StandardPurchasingModule Instance()
        {
            if (instance == null)
                instance = new StandardPurchasingModule();
            return instance;
        }

        /// <summary>
        /// Always Google Play in this stub, whereas Unity reports the store of the platform the app
        /// is running on.
        /// </summary>
        public AppStore appStore { get { return AppStore.GooglePlay; } }
        public FakeStoreUIMode useFakeStoreUIMode { get; set; }

        internal static void ResetState()
        {
            instance = null;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<string> productIds = new List<string>();
        readonly GooglePlayConfiguration googlePlay = new GooglePlayConfiguration();

        ConfigurationBuilder()
        {
        }

        /// <summary>
        /// The module argument is ignored here, whereas in Unity IAP the builder gathers each
        /// store's configuration from the modules it is given.
        /// </summary>
        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        // Only Google Play's configuration exists on this Android store; any other answers default.
        public T Configure<T>()
        {
            if (googlePlay is T)
                return (T)(object)googlePlay;
            return default(T);
        }

        /// <summary>
        /// The type and storeIDs arguments are dropped, whereas Unity IAP keeps both in the
        /// product's definition.
        /// </summary>
        public void AddProduct(string id, ProductType type, IDs storeIDs)
        {
            if (!productIds.Contains(id))
                productIds.Add(id);
        }

        class GooglePlayConfiguration : IGooglePlayConfiguration
        {
            internal string publicKey;

            public void SetPublicKey(string key)
            {
                publicKey = key;
            }
        }
    }

    public static class UnityPurchasing
    {
        // Host-visible: the product ids whose purchase was attempted (and declined), in order.
        public static readonly List<string> declinedPurchases = new List<string>();

        /// <summary>
        /// This stub answers at once, inside this call, with every added product available to buy.
        /// Unity IAP answers later, once the store replies, and can call OnInitializeFailed
        /// instead.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var products = new List<Product>();
            foreach (var id in builder.productIds)
                products.Add(new Product(id, true));
            var controller = new StoreController(listener, new ProductCollection(products.ToArray()));
            listener.OnInitialized(controller, new StoreExtensions());
        }

        // The stand-in records no transaction, so there is no log to clear.
        public static void ClearTransactionLog()
        {
        }

        internal static void ResetState()
        {
            declinedPurchases.Clear();
        }

        class StoreController : IStoreController
        {
            readonly IStoreListener listener;

            public StoreController(IStoreListener listener, ProductCollection products)
            {
                this.listener = listener;
                this.products = products;
            }

            public ProductCollection products { get; private set; }

            /// <summary>
            /// The payload is ignored and every purchase fails, so ProcessPurchase is never
            /// reached. In Unity IAP, a paid purchase goes to ProcessPurchase.
            /// </summary>
            public void InitiatePurchase(string productId, string payload)
            {
                declinedPurchases.Add(productId);
                var product = products.WithID(productId);
                if (product == null)
                {
                    Console.WriteLine("UnityPurchasing: unknown product " + productId);
                    listener.OnPurchaseFailed(new Product(productId, false), PurchaseFailureReason.ProductUnavailable);
                    return;
                }
                Console.WriteLine("UnityPurchasing: purchase of " + productId + " declined (billing answers unpaid)");
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }

        // Restoring finds nothing: no purchase was ever made.
        class StoreExtensions : IExtensionProvider, IAppleExtensions, IMicrosoftExtensions, ISamsungAppsExtensions, IMoolahExtension
        {
            public T GetExtension<T>()
            {
                if (this is T)
                    return (T)(object)this;
                return default(T);
            }

            public void RestoreTransactions(Action<bool> callback)
            {
                callback(false);
            }

            public void RestoreTransactions()
            {
            }

            public void RestoreTransactionID(Action<RestoreTransactionIDState> result)
            {
                result(RestoreTransactionIDState.NoTransactions);
            }
        }
    }
}
