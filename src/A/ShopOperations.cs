/*
 * Shop operations that carry only request data and report their kind through OperationType; the
 * ones without fields are identified by their type alone.
 */
using GameLogic;
using GameLogicSupport.Json;

namespace A
{
    public sealed class BuyResourceOperation : OperationBase
    {
        [Json] public ResourceType Resource;
        /// <summary>
        /// An int here, while ShopConfig's conversion helpers take and return long values.
        /// </summary>
        [Json] public int Amount;

        public override OperationType OperationType => OperationType.BuyResource;
    }

    public sealed class PurchaseProductOperation : OperationBase
    {
        [Json] public string ProductId;
        /// <summary>
        /// Transaction id, currency code and local price are optional, so a purchase can arrive
        /// with only a product id.
        /// </summary>
        [Json(Optional = true)] public string TransactionId;
        [Json(Optional = true)] public string CurrencyCode;
        [Json(Optional = true)] public string LocalPrice;
        /// <summary>
        /// IsVerified and Timestamp carry no [Json] attribute, unlike the fields above them.
        /// </summary>
        [PUF] public bool IsVerified;
        public long Timestamp;

        public override OperationType OperationType => OperationType.PurchaseProduct;
    }

    public sealed class PlayFreeLotteryOperation : OperationBase
    {
        public override OperationType OperationType => OperationType.PlayFreeLottery;
    }

    public sealed class ResetPromoTimerOperation : OperationBase
    {
        public override OperationType OperationType => OperationType.ResetPromoTimer;
    }

    public sealed class StartLimitedOfferOperation : OperationBase
    {
        [Json] public string ProductId;

        public override OperationType OperationType => OperationType.StartLimitedOffer;
    }

    public sealed class MarkRotatingProductsAsSeenOperation : OperationBase
    {
        public override OperationType OperationType => OperationType.MarkRotatingProductsAsSeen;
    }
}
