// Stand-in for Unity IAP up to 4.7 (UnityEngine.Purchasing, UnityEngine.Purchasing.Extension): not the real store; the products are on sale, and every purchase is declined unless a test approves it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule { }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }
    public enum InitializationFailureReason { }
    public enum PurchaseFailureReason { PaymentDeclined }
    public enum PurchaseProcessingResult { Complete }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension { }
    public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }
    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    // Store name to product id in that store.
    public class IDs : IEnumerable
    {
        internal readonly Dictionary<string, string> ids = new Dictionary<string, string>();
        public void Add(string id, params string[] stores) { foreach (var s in stores) ids[s] = id; }
        IEnumerator IEnumerable.GetEnumerator() => ids.GetEnumerator();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();
        /// <summary>
        /// The modules are ignored here; in Unity IAP they choose the store.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();

        // The stand-in's store is Google Play: its id is the store-specific one.
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.Add(new Product(id, storeIDs != null && storeIDs.ids.TryGetValue("GooglePlay", out var s) ? s : id));
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public string storeSpecificId { get; internal set; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; }
    }

    public class Product
    {
        internal Product(string id, string storeId) { definition = new ProductDefinition { id = id, storeSpecificId = storeId }; }
        public ProductDefinition definition { get; }
        /// <summary>
        /// Every product shows the same fixed price here, unlike Unity IAP, which gives the store's
        /// localized price.
        /// </summary>
        public ProductMetadata metadata { get; } = new ProductMetadata { localizedPriceString = "$0.99" };
        /// <summary>
        /// Always true here; in Unity IAP it reflects what the store reports.
        /// </summary>
        public bool availableToPurchase => true;
    }

    public class ProductCollection
    {
        readonly List<Product> all;
        internal ProductCollection(List<Product> products) { all = products; }
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product p) { purchasedProduct = p; }
        public Product purchasedProduct { get; }
    }

    public static class UnityPurchasing
    {
        static bool approve;
        static UnityPurchasing() { Engine.OnReset += () => approve = false; }

        // Stand-in only, for tests alone: the next InitiatePurchase is paid (ProcessPurchase) instead of declined.
        public static void ApproveNextPurchase() { approve = true; }

        // Succeeds on the next frame with the builder's products on sale.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store { l = listener, products = new ProductCollection(builder.products.ToList()) };
            Engine.Post(() => listener.OnInitialized(store, store));
        }

        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            internal IStoreListener l;
            public ProductCollection products { get; internal set; }
            public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;
            /// <summary>
            /// Always reports success on the next frame and restores nothing, unlike Unity IAP,
            /// which asks the App Store.
            /// </summary>
            public void RestoreTransactions(Action<bool> callback) => Engine.Post(() => callback(true));

            // Answered on the next frame: declined unless ApproveNextPurchase was called.
            public void InitiatePurchase(Product product)
            {
                bool paid = approve;
                approve = false;
                Engine.Post(() =>
                {
                    if (paid) l.ProcessPurchase(new PurchaseEventArgs(product));
                    else l.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                });
            }
        }
    }
}
