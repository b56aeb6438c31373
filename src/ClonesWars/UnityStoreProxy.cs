/*
 * Adapts Unity IAP to the storefront. Initialize configures the products and starts Unity
 * Purchasing, which replies through OnInitialized or OnInitializeFailed. OnInitialized keeps the
 * controller and reports the purchasable products to the listener. Each store purchase goes
 * through ProcessPurchase to the listener and is left pending. The listener later closes it by
 * transaction id through ConfirmPurchase or FailPurchase.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;

namespace ClonesWars
{
    public sealed class UnityStoreProxy : MonoBehaviour, IStoreListener, IAddPurchaseProxy
    {
        private IAddPurchase purchaseListener;
        private IStoreController storeController;

        /// <summary>
        /// Registers every product as Consumable, or as Subscription when flagged. The listener is
        /// stored first because the Unity callbacks need it.
        /// </summary>
        public void Initialize(IEnumerable<CatalogProduct> items, IAddPurchase listener)
        {
            purchaseListener = listener;
            var configurationBuilder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            configurationBuilder.Configure<UnityEngine.Purchasing.IGooglePlayConfiguration>()
                .SetPublicKey("GOOGLE_PLAY_PUBLIC_KEY");
            foreach (var current in items)
            {
                var builder = configurationBuilder;
                var productId = current.ProductId;
                var type = ProductType.Consumable;
                if (current.IsSubscription)
                {
                    type = ProductType.Subscription;
                }

                builder.AddProduct(productId, type);
            }

            UnityPurchasing.Initialize(this, configurationBuilder);
        }

        public void InitiatePurchase(string productId)
        {
            storeController.InitiatePurchase(productId, "test+" + productId);
        }

        public void ConfirmPurchase(string transactionId)
        {
            // The product is found by the transaction id it currently carries. If no product
            // carries that id, the transaction is only logged and stays unconfirmed.
            var b = storeController.products.all.FirstOrDefault(c => c.transactionID == transactionId);

            if (b == null)
            {
                Debug.LogError("Failed to confirm purchase as there is no product for " + transactionId);
                return;
            }

            storeController.ConfirmPendingPurchase(b);
        }

        /// <summary>
        /// The store offers no separate failure call, so a failed transaction is confirmed like a
        /// completed one and no longer stays pending.
        /// </summary>
        public void FailPurchase(string transactionId)
        {
            GameLog.Warning("Failing purchases not supported, marking transation " + transactionId + " as complete");
            ConfirmPurchase(transactionId);
        }

        /// <summary>
        /// Returns null when the product, its receipt, its transaction id or the receipt payload is
        /// missing. Otherwise it returns a non-retry record that callers such as
        /// RefreshSubscription can clone.
        /// </summary>
        public StorefrontReferences GetReceipt(string productId)
        {
            Product product = storeController.products.all.FirstOrDefault(c => c.definition.id == productId);
            if (product == null)
            {
                return null;
            }
            if (!product.hasReceipt)
            {
                return null;
            }
            if (product.transactionID == null)
            {
                GameLog.Warning("Product " + productId + " has receipt, but no transaction");
                return null;
            }
            string text = GetPayload(product.receipt);
            if (text == null)
            {
                GameLog.Warning("Product " + productId + " has receipt, but no payload");
                return null;
            }
            return new StorefrontReferences(productId, product.transactionID, text, false);
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            storeController = controller;
            try
            {
                // The extension lookup and registration sit in a try block with an empty catch, so
                // an exception there does not stop the product list from being reported.
                var apple = extensions.GetExtension<IAppleExtensions>();
                apple.RegisterPurchaseDeferredListener(OnPurchaseDeferred);
            }
            catch
            {
            }

            var temp = new List<StoreProductInfo>();
            foreach (var current in controller.products.all)
            {
                // Only products the store marks as available are reported, so CanProcessPurchases
                // stays false if none are.
                if (current.availableToPurchase)
                {
                    temp.Add(new StoreProductInfo(current.definition.id, current.metadata.localizedTitle,
                        current.metadata.localizedDescription, current.metadata.localizedPriceString,
                        (double) current.metadata.localizedPrice, current.metadata.isoCurrencyCode));
                }
            }

            purchaseListener.SetPurchasableItems(temp);
        }

        private void OnPurchaseDeferred(Product a)
        {
            GameLog.Warning("Purchase deferred for " + a.definition.id + " / " + a.transactionID);
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            if (error == InitializationFailureReason.PurchasingUnavailable)
            {
                GameLog.Warning("AppStore initalization failed because In App Purchases are disabled in the device settings.");
            }
            else
            {
                Debug.LogError("AppStore initialization failed: " + error);
            }
        }

        /// <summary>
        /// Unity IAP calls this for each purchase. Returning Complete finishes the transaction at
        /// once; returning Pending leaves it open until ConfirmPendingPurchase is called.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs purchaseEvent)
        {
            var purchasedProduct = purchaseEvent.purchasedProduct;
            var productId = purchasedProduct.definition.id;
            var transactionId = purchasedProduct.transactionID;
            var receipt = purchasedProduct.receipt;
            if (transactionId == null)
            {
                purchaseListener.OnPurchaseFailed(productId, "TransactionMissing", "AppStore provided no transactionId");
                // A purchase missing its transaction id, receipt or payload is failed with a null
                // id and completed at once, since there is nothing to validate.
                return PurchaseProcessingResult.Complete;
            }

            if (receipt == null)
            {
                purchaseListener.OnPurchaseFailed(productId, "ReceiptMissing", "AppStore provided no receipt");
                return PurchaseProcessingResult.Complete;
            }

            var text = GetPayload(receipt);
            if (text == null)
            {
                purchaseListener.OnPurchaseFailed(productId, "PayloadMissing", "AppStore provided no receipt payload in " + receipt);
                return PurchaseProcessingResult.Complete;
            }

            purchaseListener.ProcessPurchase(new StorefrontReferences(productId, transactionId, text, false));
            // Pending keeps the transaction open until the storefront confirms it after
            // validation, delivery or failure.
            return PurchaseProcessingResult.Pending;
        }

        /// <summary>
        /// Parses the receipt string and returns its Payload field.
        /// </summary>
        private static string GetPayload(string a)
        {
            return new DataValue(a, -2, false, false).GetValue("Payload").stringValue;
        }

        public void OnPurchaseFailed(Product i, PurchaseFailureReason failureReason)
        {
            var productId = i.definition.id;
            var reason = failureReason.ToString();
            // Cancelled and duplicate failures are flagged, so the storefront skips the error log,
            // analytics and dialog for them.
            var isCancelled = failureReason == PurchaseFailureReason.UserCancelled;
            var isDuplicated = failureReason == PurchaseFailureReason.DuplicateTransaction;
            purchaseListener.OnPurchaseFailed(productId, reason, reason, isCancelled, isDuplicated);
        }
    }
}
