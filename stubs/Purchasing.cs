// Stands in for Unity IAP (UnityEngine.Purchasing): a billing service that answers unpaid — nothing is ever charged.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
    /// <summary>
    /// Initialize answers a frame later with one object serving as controller, extension provider
    /// and Apple extensions, and every purchase fails as declined, where Unity IAP would fetch
    /// product data from the store and run its payment flow.
    /// </summary>
    public interface IPurchasingModule { }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }
    public enum InitializationFailureReason { }
    public enum PurchaseFailureReason { PaymentDeclined }
    public enum PurchaseProcessingResult { Complete }

    public class GooglePlay { public const string Name = "GooglePlay"; }

    public interface IStoreExtension { }
    public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }

    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly List<KeyValuePair<string, string>> ids = new List<KeyValuePair<string, string>>();
        public void Add(string id, params string[] stores) { foreach (string s in stores) ids.Add(new KeyValuePair<string, string>(s, id)); }
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => ids.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ProductDefinition
    {
        /// <summary>
        /// The product type is dropped, unlike Unity, whose definition keeps it.
        /// </summary>
        public ProductDefinition(string id, string storeSpecificId, ProductType type) { this.id = id; this.storeSpecificId = storeSpecificId; }
        public string id { get; }
        public string storeSpecificId { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition) { this.definition = definition; }
        public ProductDefinition definition { get; }
        public bool availableToPurchase { get; internal set; } = true;
    }

    public class ProductCollection
    {
        readonly List<Product> products;
        internal ProductCollection(List<Product> products) { this.products = products; }
        public Product WithID(string id) => products.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product p) { purchasedProduct = p; }
        public Product purchasedProduct { get; }
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
        public static StandardPurchasingModule Instance() => instance;
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        public static ConfigurationBuilder Instance(IPurchasingModule first) => new ConfigurationBuilder();
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // The ID kept is the GooglePlay one if listed, else the first listed, else the generic
            // id; Unity IAP picks the one for the store actually in use.
            string store = storeIDs?.FirstOrDefault(p => p.Key == GooglePlay.Name).Value ?? storeIDs?.FirstOrDefault().Value ?? id;
            products.Add(new ProductDefinition(id, store, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        // Hands the listener, on the next frame, a store whose products are the configured ones.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener, builder.products.Select(d => new Product(d)).ToList());
            Host.Log.WriteLine("[IAP] Initialize: " + string.Join(", ", builder.products.Select(p => p.id)));
            Host.NextFrame(() => listener.OnInitialized(store, store));
        }

        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener listener;
            public Store(IStoreListener listener, List<Product> products) { this.listener = listener; this.products = new ProductCollection(products); }
            public ProductCollection products { get; }
            public void InitiatePurchase(Product product)
            {
                Host.Log.WriteLine("[IAP] Purchase of '" + product.definition.id + "' declined: this build takes no payments");
                Host.NextFrame(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
            }
            public T GetExtension<T>() where T : IStoreExtension => this is T t ? t : default;
            public void RestoreTransactions(Action<bool> callback)
            {
                Host.Log.WriteLine("[IAP] RestoreTransactions: nothing to restore");
                callback?.Invoke(true);
            }
        }
    }
}
