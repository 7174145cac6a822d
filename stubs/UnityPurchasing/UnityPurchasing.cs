// Stand-in for Unity IAP (com.unity.purchasing), UnityEngine.Purchasing: a local store that never takes money. Initialize answers on the next frame with the configured products (price metadata as Unity's editor fake store gives, "$0.01", unless a test lists a price); every purchase fails as PaymentDeclined unless a test has set UnityPurchasingStandIn.PayNextPurchase, which pays that one purchase with a receipt.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
    /// <summary>
    /// ConfigurationBuilder collects product ids, and Initialize turns them into Products before
    /// the listener gets a StandInStore on the next frame. InitiatePurchase finds the Product in
    /// that store's collection, reads and clears PayNextPurchase at once, and on the following
    /// frame either reports failure or sets a receipt and calls ProcessPurchase.
    /// </summary>
    public interface IPurchasingModule
    {
    }
}

namespace UnityEngine.Purchasing
{
    /// <summary>Stand-in only: what tests may set on the stand-in store.</summary>
    public static class UnityPurchasingStandIn
    {
        /// <summary>Pays the next purchase (then falls back to false).</summary>
        public static bool PayNextPurchase;

        /// <summary>Localized price string per product id; unlisted products show "$0.01".</summary>
        public static readonly Dictionary<string, string> Prices = new Dictionary<string, string>();
    }

    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        DuplicateTransaction,
        Unknown
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    /// <summary>Store-specific ids of a product, keyed by store name.</summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly Dictionary<string, string> ids = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores)
            {
                ids[store] = id;
            }
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return ids.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        /// <summary>
        /// The modules are ignored here, while Unity builds the configuration from them.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        /// <summary>
        /// The product type and store ids are dropped in this stub, while Unity keeps them in the
        /// product definition.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.RemoveAll(p => p.id == id);
            products.Add(new ProductDefinition(id));
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; }

        internal ProductDefinition(string id)
        {
            this.id = id;
        }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; }

        internal ProductMetadata(string priceString)
        {
            localizedPriceString = priceString;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; }

        public ProductMetadata metadata { get; }

        public bool availableToPurchase { get; }

        /// <summary>Unity IAP's unified receipt JSON; null until the product is paid.</summary>
        public string receipt { get; internal set; }

        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
            availableToPurchase = true;
        }
    }

    public class ProductCollection
    {
        public Product[] all { get; }

        internal ProductCollection(Product[] all)
        {
            this.all = all;
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }

        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }

    public interface IExtensionProvider
    {
    }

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

        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Product[] products = builder.products.Select(d => new Product(d, new ProductMetadata(UnityPurchasingStandIn.Prices.TryGetValue(d.id, out string price) ? price : "$0.01"))).ToArray();
            Engine.NextFrame(() =>
            {
                if (products.Length == 0)
                {
                    listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                    return;
                }
                listener.OnInitialized(new StandInStore(listener, new ProductCollection(products)), new StandInExtensions());
            });
        }
    }

    internal sealed class StandInExtensions : IExtensionProvider
    {
    }

    internal sealed class StandInStore : IStoreController
    {
        private readonly IStoreListener listener;

        public ProductCollection products { get; }

        internal StandInStore(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            this.products = products;
        }

        /// <summary>Answers on the next frame: unpaid (PaymentDeclined) unless a test set PayNextPurchase.</summary>
        public void InitiatePurchase(string productId)
        {
            Product product = products.all.FirstOrDefault(p => p.definition.id == productId);
            if (product == null)
            {
                Debug.Log("Unable to purchase unknown product with id: " + productId);
                return;
            }
            bool pay = UnityPurchasingStandIn.PayNextPurchase;
            UnityPurchasingStandIn.PayNextPurchase = false;
            Engine.NextFrame(() =>
            {
                if (!pay)
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                product.receipt = FakeReceipt(product);
                // The returned result is ignored here, while Unity keeps a Pending purchase open
                // and delivers it again until it is confirmed.
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            });
        }

        /// <summary>Unity IAP's unified receipt from the "fake" store, its payload naming the product, time and app.</summary>
        private static string FakeReceipt(Product product)
        {
            string payload = JsonConvert.SerializeObject(new Dictionary<string, object>
            {
                { "productId", product.definition.id },
                { "purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() },
                { "packageName", Application.identifier }
            });
            return JsonConvert.SerializeObject(new Dictionary<string, string>
            {
                { "Store", "fake" },
                { "TransactionID", Guid.NewGuid().ToString() },
                { "Payload", payload }
            });
        }
    }
}
