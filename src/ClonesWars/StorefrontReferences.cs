/*
 * Runs purchases between the device store and the game server. Storefront waits for login, then
 * hands the product definitions to a UnityStoreProxy it adds to its own GameObject. The proxy
 * reports the available products back and passes each store purchase to ProcessPurchase, which
 * records the transaction in pendingValidations and sends a validation request.
 * OnValidatePurchaseResponse removes the entry and then delivers, fails or postpones it. Delivered
 * and failed transactions are closed through the proxy, while postponed ones wait in
 * postponedPurchases until a reconnect replays them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Networking.Main;
using UnityEngine;

namespace ClonesWars
{
    /// <summary>
    /// Immutable record of one store transaction. TransactionId keys pendingValidations and is used
    /// to close the transaction with the store, and ReceiptPayload is sent to the server. IsRetry
    /// marks a resubmission, which suppresses repeated dialogs and postponement when the validation
    /// result arrives.
    /// </summary>
    public sealed class StorefrontReferences
    {
        public readonly string ProductId;
        public readonly string TransactionId;
        public readonly string ReceiptPayload;
        public readonly bool IsRetry;
        public StorefrontReferences(string productId, string transactionId, string payload, bool isRetry = false)
        {
            ProductId = productId;
            TransactionId = transactionId;
            ReceiptPayload = payload;
            IsRetry = isRetry;
        }

        public StorefrontReferences Clone()
        {
            // The copy is always marked as a retry, so RefreshSubscription can resubmit a stored
            // receipt without showing the pending or invalid dialogs again.
            return new StorefrontReferences(this.ProductId, this.TransactionId, this.ReceiptPayload, true);
        }

        public override string ToString()
        {
            // The receipt payload is left out of the text.
            return $"ProductId: {this.ProductId}, TransactionId: {this.TransactionId}";
        }
    }

    /// <summary>
    /// Product definition handed to the store proxy, where IsSubscription selects the Subscription
    /// product type instead of Consumable.
    /// </summary>
    public sealed class CatalogProduct
    {
        public readonly string ProductId;
        public readonly bool IsSubscription;
        public CatalogProduct(string productId, bool isSubscription)
        {
            ProductId = productId;
            IsSubscription = isSubscription;
        }
    }

    public sealed partial class Storefront : BaseBehaviour, IAddPurchase
    {
        /// <summary>
        /// Transactions sent to the server and still awaiting a response, keyed by transaction id.
        /// While any entry is present, UpdateProcessingState keeps IsPurchaseProcessing true.
        /// </summary>
        private readonly Dictionary<string, StorefrontReferences> pendingValidations = new Dictionary<string, StorefrontReferences>();
        /// <summary>
        /// Transactions to resend once CanProcessPurchases holds again. Entries come from
        /// ProcessPurchase when processing is not possible, from a dropped connection, or from a
        /// first "pending" server result.
        /// </summary>
        private readonly List<StorefrontReferences> postponedPurchases = new List<StorefrontReferences>();
        private IAddPurchaseProxy storeProxy;
        [Inject]
        private GameAssets assets;
        [Inject]
        private GameSession session;
        [Inject]
        private DialogService dialogs;
        [Inject]
        private NetworkClient network;
        [Inject]
        private PurchaseAnalytics analytics;
        private bool isPurchaseProcessing;

        public event Action PurchaseProcessingChanged;

        public event Action ProductsUpdated;

        [JetBrains.Annotations.UsedImplicitly, UnityEngine.SerializeField]
        private InAppPurchases purchasableItems = new InAppPurchases();

        public bool IsPurchaseProcessing
        {
            get { return isPurchaseProcessing; }
        }

        public bool CanProcessPurchases
        {
            // All four conditions must hold: a connection, a login, a completed onboarding
            // tutorial and at least one product reported by the store. Until then, purchases are
            // postponed instead of validated.
            get
            {
                return network.IsConnected && session.IsLoggedIn &&
                       session.State.Tutorials.IsCompleted(GameLogic.Tutorials.TutorialType.Onboarding) &&
                       purchasableItems.Count > 0;
            }
        }

        protected override void Initialize()
        {
            storeProxy = gameObject.AddComponent<UnityStoreProxy>();
            // The response listener is registered here, while the store proxy only initializes
            // after login in the coroutine, so no validation request can go out before the
            // listener exists.
            network.AddListener<ValidatePurchaseResponse>(OnValidatePurchaseResponse);
            StartCoroutine(InitializeStore());
            base.Initialize();
        }

        /// <summary>
        /// Handles the server's validation result for a transaction sent by ProcessPurchase. A
        /// response with no matching pending entry is logged and ignored, for example one that
        /// arrives after a disconnect has already moved the entry to postponedPurchases.
        /// </summary>
        private void OnValidatePurchaseResponse(ValidatePurchaseResponse response)
        {
            var transactionId = response.TransactionId;
            GameLog.Info("Validation result for transaction " + transactionId + " was " + response.ReceiptTransactionId +
                         "/" + response.Result + "/" + response.ExpirationTime);

            StorefrontReferences storefrontReferences;
            if (!pendingValidations.TryGetValue(transactionId, out storefrontReferences))
            {
                Debug.LogError("Received a ValidatePurchaseResponse to transaction " + transactionId +
                               " but the original request no longer exists");
                return;
            }

            // The entry is removed before the switch, so the UpdateProcessingState call in each
            // branch sees the reduced count and can clear the processing flag.
            pendingValidations.Remove(transactionId);

            switch (response.Result)
            {
                case "valid":
                    DeliverPurchase(storefrontReferences, response.ReceiptTransactionId, response.TrackRevenue,
                        response.ExpirationTime);
                    break;
                // FailTransaction skips logging and analytics for the errorId ServerRejected.
                // IsRetry only decides whether the Invalid dialog appears.
                case "invalid":
                    FailTransaction(transactionId, storefrontReferences.ProductId, "ServerRejected", "Rejected by server",
                        !storefrontReferences.IsRetry);
                    break;
                // The transaction is neither closed with the store nor postponed here. Only the
                // Pending dialog is shown and the flag recalculated.
                case "apple_bug":
                    GameLog.Warning("Transaction " + transactionId +
                                    " could not be validated due to an apple bug where the receipt does not always contain an in_app entry. We should get another validation request later.");
                    ShowPurchaseStatus(transactionId, "Pending");
                    UpdateProcessingState(false);
                    break;
                case "pending":
                    GameLog.Warning("Transaction " + transactionId +
                                    " is pending. Will not confirm to retry on reconnect.");
                    // A retry is not postponed again and shows no dialog, so a pending
                    // subscription refresh stays silent.
                    if (!storefrontReferences.IsRetry)
                    {
                        postponedPurchases.Add(storefrontReferences);
                        ShowPurchaseStatus(transactionId, "Pending");
                    }

                    UpdateProcessingState(false);
                    break;
                default:
                    FailTransaction(transactionId, storefrontReferences.ProductId, "UnknownValidationResult",
                        "Unknown validation result " + response.Result, !storefrontReferences.IsRetry);
                    break;
            }
        }

        private IEnumerator InitializeStore()
        {
            // Checks once per frame until the session is logged in.
            while (!session.IsLoggedIn)
            {
                yield return null;
            }

            storeProxy.Initialize(GetProductDefinitions(), this);
        }

        /// <summary>
        /// Called by the proxy once the store has initialized. It replaces the whole product table,
        /// subscribes to connection changes and raises ProductsUpdated.
        /// </summary>
        public void SetPurchasableItems(IEnumerable<StoreProductInfo> items)
        {
            purchasableItems.Clear();
            network.ConnectionChanged += OnConnectionChanged;
            foreach (var a in items)
            {
                purchasableItems.Add(a.ProductId, a);
            }
            EventUtil.Raise(ProductsUpdated);
        }

        public StoreProductInfo GetItem(string productId)
        {
            StoreProductInfo value;
            return purchasableItems.TryGetValue(productId, out value) ? value : null;
        }

        public void OnConnectionChanged(bool connected)
        {
            if (connected)
            {
                StartCoroutine(ProcessPostponedPurchases());
                return;
            }

            // On disconnect, every awaiting validation moves to postponedPurchases and the map is
            // emptied. For example, two pending transactions move over and the count drops to 0,
            // so the processing flag turns off.
            if (pendingValidations.Count > 0)
            {
                postponedPurchases.AddRange(pendingValidations.Values);
                pendingValidations.Clear();
                UpdateProcessingState(false);
            }
        }

        /// <summary>
        /// Replays postponed transactions once CanProcessPurchases holds, checking once per frame
        /// until then.
        /// </summary>
        private IEnumerator ProcessPostponedPurchases()
        {
            while (!CanProcessPurchases)
            {
                yield return null;
            }

            if (postponedPurchases.Count == 0)
            {
                yield break;
            }

            // The list is copied and the field cleared first, because ProcessPurchase adds entries
            // back to postponedPurchases if processing becomes impossible during the replay.
            var list = new List<StorefrontReferences>();
            list.AddRange(postponedPurchases);
            postponedPurchases.Clear();

            while (list.Count > 0)
            {
                var item = list[0];
                list.RemoveAt(0);
                ProcessPurchase(item);
                // Only one transaction is sent per frame.
                yield return null;
            }
        }

        public void Purchase(string productId)
        {
            GameLog.Info("Started to purchase product " + productId);
            // Only one purchase may run at a time, so a call made while the flag is set is logged
            // and dropped.
            if (IsPurchaseProcessing)
            {
                Debug.LogError("Concurrent purchase call");
                return;
            }

            // Passing true forces the flag on before any validation is pending. It stays on until
            // a later UpdateProcessingState call finds the pending map empty.
            UpdateProcessingState(true);
            analytics.TrackPurchaseStarted(GetItem(productId));
            storeProxy.InitiatePurchase(productId);
        }

        /// <summary>
        /// Entry point for a purchase reported by the store proxy, a replay or a subscription
        /// refresh. It either postpones the transaction or registers it as pending and asks the
        /// server to validate the receipt.
        /// </summary>
        public void ProcessPurchase(StorefrontReferences a)
        {
            if (!CanProcessPurchases)
            {
                postponedPurchases.Add(a);
                // The flag is recalculated, so a purchase started by Purchase does not stay marked
                // as processing while it waits.
                UpdateProcessingState(false);
                return;
            }

            var productId = a.ProductId;
            var transactionId = a.TransactionId;
            // A transaction id already awaiting validation is logged and dropped, and the
            // processing state is left unchanged.
            if (pendingValidations.ContainsKey(transactionId))
            {
                Debug.LogError("Tried to process a purchase that is already being processed. ProductId " + productId +
                               " with transactionId " + transactionId);
                return;
            }

            GameLog.Info("Processing purchase of productId " + productId + " with transactionId " + transactionId);
            pendingValidations[transactionId] = a;
            // With the entry just added, the flag stays true. For example, after Purchase turned
            // it on, the count of 1 holds it until the response removes the entry.
            UpdateProcessingState(false);
            network.SendRequest(new ValidatePurchaseRequest
            {
                IsAndroid = true,
                TransactionId = transactionId,
                Receipt = a.ReceiptPayload,
                ProductReference = productId
            }, true);
        }

        /// <summary>
        /// Applies a validated purchase to the session and then closes it with the store. An
        /// unknown product or a delivery exception goes to FailTransaction, which also closes the
        /// transaction through the proxy.
        /// </summary>
        private void DeliverPurchase(StorefrontReferences r, string storeTransactionId, bool trackRevenue, long expirationDate)
        {
            var transactionId = r.TransactionId;
            var productId = r.ProductId;

            StoreProductInfo productMetadata;
            if (!purchasableItems.TryGetValue(productId, out productMetadata))
            {
                // The failure is logged and shown as a dialog only when no products are known at
                // all.
                FailTransaction(transactionId, productId, "UnknownProduct", "Unknown productId " + productId,
                    purchasableItems.Count == 0);
                return;
            }

            // A NoOpTransaction result skips delivery and revenue tracking, but the code still
            // falls through to the store confirmation below.
            var deliveryResult = session.State.Shop.CheckTransaction(storeTransactionId, productId, expirationDate);
            if (deliveryResult == GameLogic.OperationResult.NoOpTransaction)
            {
                trackRevenue = false;
                GameLog.Info("Transaction " + transactionId + "/" + storeTransactionId + " with product " + productId +
                             " resulted no-op");
            }
            else
            {
                try
                {
                    session.DeliverProduct(productId, storeTransactionId, expirationDate);
                    GameLog.Info("Transaction " + transactionId + "/" + storeTransactionId + " delivered product " +
                                 productId);
                }
                catch (Exception e)
                {
                    GameLog.Error("Unexpected error delivering product " + productId + ". Transaction: " + transactionId +
                                  "/" + storeTransactionId, e);
                    FailTransaction(transactionId, productId, "DeliveryException", "Unexpected error delivering product");
                    return;
                }
            }

            if (trackRevenue)
            {
                analytics.TrackPurchaseCompleted(productMetadata, transactionId, r.ReceiptPayload);
            }
            else
            {
                GameLog.Verbose("No revenue tracking for transaction " + transactionId + "/" + storeTransactionId +
                                ", e.g. because transaction was re-applied or the purchase was made using a sandbox account.");
            }

            // Both a fresh delivery and a no-op reach this confirmation, so a transaction that was
            // already applied is still closed with the store.
            storeProxy.ConfirmPurchase(transactionId);
            UpdateProcessingState(false);
        }

        /// <summary>
        /// Shared failure path: it logs, tracks analytics, closes the transaction with the store
        /// when an id is known, shows the Invalid dialog and recalculates the flag. With logError
        /// false, only an info line is written and no dialog appears.
        /// </summary>
        private void FailTransaction(string transactionId, string productId, string errorId, string errorDetails,
            bool logError = true)
        {
            if (errorId != "ServerRejected")
            {
                var txt = "Failed transaction: " + transactionId + ", product: " + productId + ", errorId: " + errorId +
                          ", errorDetails: " + errorDetails;
                if (logError)
                {
                    Debug.LogError(txt);
                    analytics.TrackPurchaseFailed(productId, errorId, errorDetails);
                }
                else
                {
                    GameLog.Info(txt);
                }
            }

            // Store-side failures from OnPurchaseFailed pass a null id, so there is no transaction
            // to close.
            if (transactionId != null)
            {
                storeProxy.FailPurchase(transactionId);
            }

            if (logError)
            {
                ShowPurchaseStatus(transactionId, "Invalid");
            }

            UpdateProcessingState(false);
        }

        /// <summary>
        /// A null or empty transaction id uses the generic error title. Otherwise the key is the
        /// lowercased status with the id cut to 64 characters, so "Pending" uses
        /// "purchasing.dialog.pending" and dialog id "PurchaseStatusPending".
        /// </summary>
        private void ShowPurchaseStatus(string transactionId, string statusString)
        {
            LocalizedText title =
                string.IsNullOrEmpty(transactionId)
                    ? new LocalizedText("purchasing.dialog.error")
                    : new LocalizedText("purchasing.dialog." + statusString.ToLower(),
                        transactionId.Substring(0, Math.Min(64, transactionId.Length)));
            dialogs.ShowDialog("PurchaseStatus" + statusString, LocalizedText.FromKey("shop.title"), title, DialogType.Normal);
        }

        public void OnPurchaseFailed(string productId, string reason, string details, bool isCancelled = false, bool isDuplicated = false)
        {
            // Cancelled and duplicate purchases pass logError false, so they get only an info log,
            // with no analytics and no dialog.
            FailTransaction(null, productId, reason, details, !isCancelled && !isDuplicated);
        }

        /// <summary>
        /// Raises PurchaseProcessingChanged only when the computed value differs from the current
        /// one. Repeated calls with an unchanged result stay silent.
        /// </summary>
        private void UpdateProcessingState(bool a = false)
        {
            var flag = a || pendingValidations.Count > 0;
            if (flag != IsPurchaseProcessing)
            {
                isPurchaseProcessing = flag;
                EventUtil.Raise(PurchaseProcessingChanged);
            }
        }

        /// <summary>
        /// Resubmits the receipt the store holds for a product as a retry. Products without a
        /// usable receipt are skipped silently.
        /// </summary>
        public void RefreshSubscription(string productId)
        {
            var iapReceipt = storeProxy.GetReceipt(productId);
            if (iapReceipt == null)
            {
                return;
            }

            GameLog.Info("Attempting to refresh subscription for " + productId);
            ProcessPurchase(iapReceipt.Clone());
        }

        [Serializable]
        public class InAppPurchases : SerializableDictionary<string, StoreProductInfo>
        {
            public InAppPurchases() : base(new OrdinalStringComparer())
            {
            }
        }
    }
}
