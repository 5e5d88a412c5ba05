// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that answers unpaid, not Unity's code.
// It knows the products and local prices of catalogue.json kept beside it; it answers on a later
// frame: initialisation offers the catalogue's products (none of them: it fails), every purchase
// is declined and leaves no receipt, and a restore finds nothing.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public class ProductDefinition
    {
        public string id;
        public ProductType type;
    }

    public class ProductMetadata
    {
        public string localizedPriceString;
    }

    public class Product
    {
        public readonly ProductDefinition definition;
        public readonly ProductMetadata metadata;
        /// <summary>
        /// receipt is a public writable field here, unlike Unity IAP, where only the store sets it;
        /// any code can give a product a receipt and make hasReceipt true.
        /// </summary>
        public string receipt;
        public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }

        public Product(string id, ProductType type, string localizedPrice)
        {
            definition = new ProductDefinition { id = id, type = type };
            metadata = new ProductMetadata { localizedPriceString = localizedPrice };
        }
    }

    public class ProductCollection
    {
        internal readonly List<Product> m_Products = new List<Product>();
        public Product WithID(string id) { return m_Products.Find(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public readonly Product purchasedProduct;
        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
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
        void InitiatePurchase(Product product);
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
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> m_Products = new List<ProductDefinition>();

        /// <summary>
        /// The module argument is ignored in this stub, unlike Unity IAP, where the module supplies
        /// the store that the builder configures.
        /// </summary>
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            m_Products.Add(new ProductDefinition { id = id, type = type });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // A missing or malformed catalogue.json throws from Initialize itself, unlike Unity
            // IAP, which reports initialisation failures through OnInitializeFailed.
            Dictionary<string, string> catalogue = JsonConvert.DeserializeObject<Dictionary<string, string>>(
                File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "catalogue.json")));
            Store store = new Store(listener);
            foreach (ProductDefinition definition in builder.m_Products)
            {
                if (catalogue.TryGetValue(definition.id, out string price)) store.products.m_Products.Add(new Product(definition.id, definition.type, price));
            }
            Engine.Later(() =>
            {
                if (store.products.m_Products.Count == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                else listener.OnInitialized(store, store);
            });
        }

        private class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            private readonly IStoreListener m_Listener;
            public Store(IStoreListener listener) { m_Listener = listener; }
            public ProductCollection products { get; } = new ProductCollection();

            public void InitiatePurchase(Product product)
            {
                Engine.Later(() => m_Listener.OnPurchaseFailed(product, product == null ? PurchaseFailureReason.ProductUnavailable : PurchaseFailureReason.PaymentDeclined));
            }

            public T GetExtension<T>() { return (T)(object)this; }
            public void RestoreTransactions(Action<bool> callback) { Engine.Later(() => callback(true)); }
        }
    }
}
