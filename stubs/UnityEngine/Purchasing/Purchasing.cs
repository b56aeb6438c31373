// Stand-in of Unity IAP (UnityEngine.Purchasing), a billing stand-in: the store initialises with the
// configured products (no prices) and answers every purchase unpaid, unless a test sets StoreTestSwitch.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine.Purchasing
{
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

    public partial interface IPurchasingModule
    {
    }

    public partial interface IStoreConfiguration
    {
    }

    public partial interface IStoreExtension
    {
    }

    public partial interface IGooglePlayConfiguration : IStoreConfiguration
    {
        void SetPublicKey(string key);
    }

    public partial interface IAppleExtensions : IStoreExtension
    {
        void RegisterPurchaseDeferredListener(Action<Product> callback);
    }

    public partial interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public partial interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId, string payload);
        void ConfirmPendingPurchase(Product product);
    }

    public partial interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public partial class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }

        public string id { get; private set; }
        public ProductType type { get; private set; }
    }

    public partial class ProductMetadata
    {
        public ProductMetadata(string priceString, string title, string description, string currencyCode, decimal localizedPrice)
        {
            localizedPriceString = priceString;
            localizedTitle = title;
            localizedDescription = description;
            isoCurrencyCode = currencyCode;
            this.localizedPrice = localizedPrice;
        }

        public string localizedPriceString { get; private set; }
        public string localizedTitle { get; private set; }
        public string localizedDescription { get; private set; }
        public string isoCurrencyCode { get; private set; }
        public decimal localizedPrice { get; private set; }
    }

    public partial class Product
    {
        internal Product(ProductDefinition definition, ProductMetadata metadata, bool availableToPurchase)
        {
            this.definition = definition;
            this.metadata = metadata;
            this.availableToPurchase = availableToPurchase;
        }

        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get; private set; }
        public string transactionID { get; internal set; }
        public string receipt { get; internal set; }
        public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }
    }

    public partial class ProductCollection
    {
        private readonly Product[] m_Products;

        internal ProductCollection(Product[] products)
        {
            m_Products = products;
        }

        public Product[] all { get { return m_Products; } }

        public Product WithID(string id)
        {
            foreach (Product product in m_Products)
            {
                if (product.definition.id == id)
                {
                    return product;
                }
            }
            return null;
        }
    }

    public partial class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; private set; }
    }

    public partial class StandardPurchasingModule : IPurchasingModule
    {
        private static StandardPurchasingModule s_Instance;

        public static StandardPurchasingModule Instance()
        {
            if (s_Instance == null)
            {
                s_Instance = new StandardPurchasingModule();
            }
            return s_Instance;
        }

        internal IStoreConfiguration[] CreateConfigurations()
        {
            return new IStoreConfiguration[] { new GooglePlayConfiguration() };
        }

        private sealed class GooglePlayConfiguration : IGooglePlayConfiguration
        {
            public string PublicKey;

            public void SetPublicKey(string key)
            {
                PublicKey = key;
            }
        }
    }

    public partial class ConfigurationBuilder
    {
        private readonly List<ProductDefinition> m_Products = new List<ProductDefinition>();
        private readonly List<IStoreConfiguration> m_Configurations = new List<IStoreConfiguration>();

        private ConfigurationBuilder(IPurchasingModule[] modules)
        {
            foreach (IPurchasingModule module in modules)
            {
                StandardPurchasingModule standard = module as StandardPurchasingModule;
                if (standard != null)
                {
                    m_Configurations.AddRange(standard.CreateConfigurations());
                }
            }
        }

        internal IList<ProductDefinition> products { get { return m_Products; } }

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            List<IPurchasingModule> modules = new List<IPurchasingModule>();
            modules.Add(first);
            if (rest != null)
            {
                modules.AddRange(rest);
            }
            return new ConfigurationBuilder(modules.ToArray());
        }

        public T Configure<T>() where T : IStoreConfiguration
        {
            foreach (IStoreConfiguration configuration in m_Configurations)
            {
                if (configuration is T)
                {
                    return (T)configuration;
                }
            }
            throw new ArgumentException("No store configuration of type " + typeof(T).Name);
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            foreach (ProductDefinition existing in m_Products)
            {
                if (existing.id == id)
                {
                    return this;
                }
            }
            m_Products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static partial class UnityPurchasing
    {
        /// <summary>
        /// Unity IAP reports back later, once the store answers; here either callback runs before
        /// Initialize returns. The same controller object is passed as both the controller and the
        /// extension provider.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.products.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            List<Product> products = new List<Product>();
            foreach (ProductDefinition definition in builder.products)
            {
                products.Add(new Product(definition, new ProductMetadata(string.Empty, string.Empty, string.Empty, string.Empty, 0m), true));
            }
            StoreController controller = new StoreController(listener, new ProductCollection(products.ToArray()));
            listener.OnInitialized(controller, controller);
        }

        private sealed class StoreController : IStoreController, IExtensionProvider
        {
            private readonly IStoreListener m_Listener;
            private readonly ProductCollection m_Products;
            private readonly HashSet<string> m_Pending = new HashSet<string>();

            public StoreController(IStoreListener listener, ProductCollection products)
            {
                m_Listener = listener;
                m_Products = products;
            }

            public ProductCollection products { get { return m_Products; } }

            /// <summary>
            /// Every extension request throws here, so IAppleExtensions and all other extensions
            /// are never available; Unity IAP instead hands back the extensions of the store it
            /// runs on.
            /// </summary>
            public T GetExtension<T>() where T : IStoreExtension
            {
                throw new ArgumentException("No store extension of type " + typeof(T).Name + " on this platform");
            }

            /// <summary>
            /// The whole purchase runs before this returns, where Unity IAP calls the listener
            /// later. The checks go in order: an unknown or unavailable id, then the test switch,
            /// then a still pending transaction of this product. So with the switch off, every
            /// known product gets PaymentDeclined, even one whose purchase is pending.
            /// </summary>
            public void InitiatePurchase(string productId, string payload)
            {
                Product product = m_Products.WithID(productId);
                if (product == null || !product.availableToPurchase)
                {
                    Product unknown = product ?? new Product(new ProductDefinition(productId, ProductType.Consumable), new ProductMetadata(string.Empty, string.Empty, string.Empty, string.Empty, 0m), false);
                    m_Listener.OnPurchaseFailed(unknown, PurchaseFailureReason.ProductUnavailable);
                    return;
                }
                if (!StoreTestSwitch.ApprovePurchases)
                {
                    m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                if (product.transactionID != null && m_Pending.Contains(product.transactionID))
                {
                    m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending);
                    return;
                }
                // The transaction id is a fresh GUID written as 32 hex digits without dashes. The
                // receipt is a small JSON object naming TestStore and carrying the id, product and
                // payload, not a receipt signed by a store.
                string transactionId = Guid.NewGuid().ToString("N");
                product.transactionID = transactionId;
                product.receipt = MakeReceipt(transactionId, "test-approved:" + productId + ":" + payload);
                m_Pending.Add(transactionId);
                // A Pending result keeps the transaction in m_Pending until
                // ConfirmPendingPurchase. Until then, buying the same product again fails with
                // ExistingPurchasePending.
                if (m_Listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Complete)
                {
                    m_Pending.Remove(transactionId);
                }
            }

            public void ConfirmPendingPurchase(Product product)
            {
                if (product == null)
                {
                    Debug.LogError("Unable to confirm purchase with null Product");
                    return;
                }
                if (product.transactionID != null)
                {
                    m_Pending.Remove(product.transactionID);
                }
            }

            private static string MakeReceipt(string transactionId, string payload)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("{\"Store\":\"TestStore\",\"TransactionID\":");
                AppendJsonString(sb, transactionId);
                sb.Append(",\"Payload\":");
                AppendJsonString(sb, payload);
                sb.Append('}');
                return sb.ToString();
            }

            private static void AppendJsonString(StringBuilder sb, string value)
            {
                sb.Append('"');
                foreach (char c in value ?? string.Empty)
                {
                    if (c == '"' || c == '\\')
                    {
                        sb.Append('\\').Append(c);
                    }
                    else if (c < ' ')
                    {
                        sb.Append("\\u").Append(((int)c).ToString("x4"));
                    }
                    else
                    {
                        sb.Append(c);
                    }
                }
                sb.Append('"');
            }
        }
    }
}
