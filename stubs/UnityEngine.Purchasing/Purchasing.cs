// Stand-in for Unity IAP: there is no store behind it and it takes no payment. Initialize answers
// OnInitialized with the builder's products, none available to buy and none with a price; a purchase
// is declined (PaymentDeclined) unless a test's own call has switched it to pay.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }
    public enum FakeStoreUIMode { Default, StandardUser, DeveloperUser }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public static class GooglePlay { public const string Name = "GooglePlay"; }
    public static class AppleAppStore { public const string Name = "AppleAppStore"; }

    public interface IExtensionProvider { }

    public interface IGooglePlayConfiguration
    {
        void SetPublicKey(string key);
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
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public class StandardPurchasingModule
    {
        public bool useMockBillingSystem;
        public FakeStoreUIMode useFakeStoreUIMode;

        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class IDs : IEnumerable
    {
        private readonly List<(string id, string store)> mIds = new List<(string, string)>();

        public void Add(string id, string store) { mIds.Add((id, store)); }
        public IEnumerator GetEnumerator() { return mIds.GetEnumerator(); }
    }

    public class ConfigurationBuilder : IGooglePlayConfiguration
    {
        internal readonly List<Product> products = new List<Product>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

        public T Configure<T>() { return (T)(object)this; }

        public void SetPublicKey(string key) { }

        /// <summary>
        /// The product type and store IDs are dropped; Unity IAP keeps them in the product's
        /// definition.
        /// </summary>
        public void AddProduct(string id, ProductType type, IDs storeIds)
        {
            products.Add(new Product { definition = new ProductDefinition { id = id } });
        }
    }

    public class ProductDefinition
    {
        public string id;
    }

    public class ProductMetadata
    {
        public string localizedPriceString = "";
    }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata = new ProductMetadata();
        public bool availableToPurchase;
    }

    public class ProductCollection
    {
        internal List<Product> all;

        public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public static class UnityPurchasing
    {
        /// <summary>Only a test sets this: then a purchase is paid and processed.</summary>
        public static bool paysForTests;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Debug.Log("store stand-in initialised with " + builder.products.Count + " products, none for sale");
            // OnInitialized comes at once, inside Initialize, with null extensions; Unity IAP
            // answers later, after the store replies, and passes an extension provider.
            listener.OnInitialized(new Store(listener, builder.products), null);
        }

        private class Store : IStoreController
        {
            private readonly IStoreListener mListener;

            public Store(IStoreListener listener, List<Product> products)
            {
                mListener = listener;
                this.products = new ProductCollection { all = products };
            }

            public ProductCollection products { get; }

            public void InitiatePurchase(string productId)
            {
                var product = products.WithID(productId);
                // ProcessPurchase's result is ignored, so Pending is treated as done; in Unity IAP
                // a Pending purchase stays open until it is confirmed.
                if (paysForTests)
                    mListener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                else
                    mListener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }
    }
}
