/*
 * A progress event that records which product started a monthly offer along with a caller-supplied
 * long timestamp, and reports MonthlyOfferActivated through VA.
 */
using GameLogic;

namespace A
{
    public sealed class MonthlyOfferActivatedEvent : GNF
    {
        public string ProductId;
        public long Timestamp;

        public MonthlyOfferActivatedEvent(string productId, long timestamp)
        {
            ProductId = productId;
            Timestamp = timestamp;
        }

        public override GameProgressEventType VA => GameProgressEventType.MonthlyOfferActivated;
    }
}
