// Stand-in for Unity IAP (UnityEngine.Purchasing): a local store that declines every payment unless a test sets StandInStore.Pays.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable
    }

    public enum InitializationFailureReason
    {
        NoProductsAvailable
    }

    public enum PurchaseFailureReason
    {
        ProductUnavailable,
        PaymentDeclined
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public interface IExtensionProvider
    {
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public static class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }

    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    // Store-specific product IDs, keyed by store name.
    public class IDs
    {
        readonly Dictionary<string, string> storeIDs = new Dictionary<string, string>();

        public void Add(string id, string storeName)
        {
            storeIDs[storeName] = id;
        }

        public string Get(string storeName, string fallback)
        {
            return storeIDs.TryGetValue(storeName, out string tID) ? tID : fallback;
        }
    }

    public class ProductDefinition
    {
        public readonly string id;
        public readonly string storeSpecificId;

        public ProductDefinition(string id, string storeSpecificId)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
        }
    }

    public class Product
    {
        public readonly ProductDefinition definition;

        public Product(ProductDefinition definition)
        {
            this.definition = definition;
        }
    }

    public class ProductCollection
    {
        readonly List<Product> all;

        public ProductCollection(List<Product> theProducts)
        {
            all = theProducts;
        }

        public Product WithID(string id)
        {
            return all.Find(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public readonly Product purchasedProduct;

        public PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.Add(new Product(new ProductDefinition(id, storeIDs.Get(StandInStore.StoreName, id))));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // The listener is called back before Initialize returns, whereas Unity IAP reports
            // initialization asynchronously.
            if (0 == builder.products.Count)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            listener.OnInitialized(new StandInStore(listener, builder.products), new StandInStore.Extensions());
        }
    }

    // The local store: no payment reaches it, so a purchase is declined unless a test's own call set Pays.
    public class StandInStore : IStoreController
    {
        /// <summary>
        /// Store-specific IDs always resolve as Google Play ones here, whatever the platform,
        /// whereas Unity IAP uses the IDs of the store it runs on.
        /// </summary>
        public const string StoreName = GooglePlay.Name;

        public static bool Pays;

        internal class Extensions : IExtensionProvider
        {
        }

        readonly IStoreListener listener;

        public ProductCollection products { get; }

        internal StandInStore(IStoreListener listener, List<Product> theProducts)
        {
            this.listener = listener;
            products = new ProductCollection(theProducts);
        }

        public void InitiatePurchase(Product product)
        {
            if (null == product)
            {
                listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
            }
            else if (Pays)
            {
                Console.WriteLine("[store] paid " + product.definition.storeSpecificId);
                // The purchase is reported before InitiatePurchase returns, whereas Unity IAP
                // reports the outcome later.
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
            else
            {
                Console.WriteLine("[store] payment declined " + product.definition.storeSpecificId);
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }
    }
}
