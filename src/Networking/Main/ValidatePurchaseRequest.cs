using GameLogicSupport.Json;
using GameLogic;
using JetBrains.Annotations;


namespace Networking.Main
{
    /// <summary>
    /// Represent a request to validate a purchase that was made in the store.
    /// </summary>
    public class ValidatePurchaseRequest : ClientToServerMessage
    {
        /// <summary>
        /// Id of the product that was purchases, included in receipt.
        /// </summary>
        [Json]
        public string TransactionId;

        /// <summary>
        /// Contains information about the purchase, used for servever side validation.
        /// </summary>
        [Json]
        public string Receipt;
        /// <summary>
        /// True if the purchase was made on android (Google play store receipt) otherwise
        /// the receipt is assumed to come from Apple's App store.
        /// </summary>
        [Json(Optional = true)]
        public bool IsAndroid;
        /// <summary>
        /// Identifies what the player bought as a pure string.
        /// </summary>
        [Json(Optional = true)]
        public string ProductReference;


        /// <summary>
        /// Parameterless constructor for the Json deserializer, which fills the fields afterwards.
        /// </summary>
        [UsedImplicitly]
        public ValidatePurchaseRequest() { }

        /// <summary>
        /// Creates a new ValidatePurchaseRequest.
        /// </summary>
        /// <param name="transactionId">Store transaction id.</param>
        /// <param name="receipt">Receipt from store, used server-side to validate the purchase.</param>
        /// <param name="isAndroid">True if the receipt is from Google play, false if it is from Apple.</param>
        [PublicAPI]
        public ValidatePurchaseRequest(string transactionId, string receipt, bool isAndroid, string productReference)
        {
            TransactionId = transactionId;
            Receipt = receipt;
            IsAndroid = isAndroid;
            ProductReference = productReference;
        }
    }
}
