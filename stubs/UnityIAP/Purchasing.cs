// Stand-in for Unity IAP: a store that owns nothing and declines every purchase unless a test sets PurchasesSucceed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>();
    }

    public interface IAppleExtensions
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public class StandardPurchasingModule
    {
        /// <summary>
        /// Set by tests: purchases then succeed with a receipt instead of being declined.
        /// </summary>
        public static bool PurchasesSucceed;

        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class IDs
    {
        /// <summary>
        /// Store-specific ids are discarded, so a product is known only by its own id. Unity IAP
        /// uses them to map the product on each store.
        /// </summary>
        public void Add(string id, string store) { }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<string> ProductIds = new List<string>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

        public void AddProduct(string id, ProductType type) => ProductIds.Add(id);

        public void AddProduct(string id, ProductType type, IDs storeIds) => ProductIds.Add(id);
    }

    public class StoreID
    {
        public string store;
        public string id;
    }

    public class ProductCatalogItem
    {
        public string id;
        public ProductType type;
        public List<StoreID> allStoreIDs = new List<StoreID>();
    }

    public class ProductCatalog
    {
        public List<ProductCatalogItem> allProducts = new List<ProductCatalogItem>();

        public static ProductCatalog LoadDefaultCatalog()
        {
            var path = Path.Combine(AppContext.BaseDirectory, "Resources", "IAPProductCatalog.json");
            return File.Exists(path) ? JsonConvert.DeserializeObject<ProductCatalog>(File.ReadAllText(path)) : new ProductCatalog();
        }
    }

    public class ProductDefinition
    {
        public string id;
    }

    public class ProductMetadata
    {
        /// <summary>
        /// Stays empty here, while Unity IAP fills in the store's localized price once initialised.
        /// </summary>
        public string localizedPriceString = string.Empty;
    }

    public class Product
    {
        public readonly ProductDefinition definition;
        public readonly ProductMetadata metadata = new ProductMetadata();

        internal Product(string id)
        {
            definition = new ProductDefinition { id = id };
        }

        public string receipt { get; internal set; }

        public bool hasReceipt => receipt != null;
    }

    public class ProductCollection
    {
        internal readonly Dictionary<string, Product> Products = new Dictionary<string, Product>();

        public Product WithID(string id) => Products.TryGetValue(id, out var product) ? product : null;
    }

    public class PurchaseEventArgs
    {
        public readonly Product purchasedProduct;

        internal PurchaseEventArgs(Product product)
        {
            purchasedProduct = product;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// Initialises at once with every added product, none owned.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener);
            foreach (var id in builder.ProductIds.Distinct())
            {
                store.products.Products[id] = new Product(id);
            }
            listener.OnInitialized(store, store);
        }

        private class Store : IStoreController, IExtensionProvider
        {
            private readonly IStoreListener _listener;

            public Store(IStoreListener listener)
            {
                _listener = listener;
            }

            public ProductCollection products { get; } = new ProductCollection();

            /// <summary>
            /// Off Apple's store there is no Apple extension, so restoring does nothing.
            /// </summary>
            public T GetExtension<T>() => default;

            /// <summary>
            /// An id the store was not given gets a throwaway product, so the listener always hears back.
            /// </summary>
            public void InitiatePurchase(string productId)
            {
                var product = products.WithID(productId) ?? new Product(productId);
                if (!StandardPurchasingModule.PurchasesSucceed)
                {
                    _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                product.receipt = "stand-in receipt for " + productId;
                // The result ProcessPurchase returns is ignored, so nothing is held pending for a
                // later confirmation, as Unity IAP does when a purchase is left pending.
                _listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
        }
    }
}
