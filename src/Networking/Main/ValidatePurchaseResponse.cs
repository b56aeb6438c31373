using GameLogicSupport.Json;
using GameLogic;
using JetBrains.Annotations;

namespace Networking.Main
{
    /// <summary>
    /// Return value to ValidatePurchaseRequest.
    /// </summary>
    public class ValidatePurchaseResponse : ServerToClientMessage
    {
        /// <summary>
        /// Id of the product that was purchases, included in receipt. Returned unchanged from request.
        /// </summary>
        [Json]
        public string TransactionId;

        /// <summary>
        /// The transactionId of the receipt used for validation.
        /// </summary>
        [Json]
        public string ReceiptTransactionId;

        /// <summary>
        /// Result of the validation, one of the &lt;see cref="PurchaseValidationResults"&gt;PurchaseValidationResults&lt;/see&gt; strings.
        /// </summary>
        [Json]
        public string Result;

        /// <summary>
        /// Information for us used to determine if we should track the purchase transaction event.
        /// </summary>
        [Json]
        public bool TrackRevenue;

        /// <summary>
        /// On validateSubscriptionPurchase only, this contains the epoch for when the purchased subscriptions
        /// will expire.
        /// </summary>
        [Json(Optional = true)]
        public long ExpirationTime;

        [UsedImplicitlyAttribute]
        public ValidatePurchaseResponse()
        {
        }

        /// <summary>
        /// Every field is set here, including ExpirationTime, which may be zero.
        /// </summary>
        [PublicAPI]
        public ValidatePurchaseResponse(string transactionId, string receiptTransactionId, string result, bool trackRevenue, long expirationTime)
        {
            TransactionId = transactionId;
            ReceiptTransactionId = receiptTransactionId;
            Result = result;
            TrackRevenue = trackRevenue;
            ExpirationTime = expirationTime;
        }
    }
}
