/*
 * Two progress events: one carries the id of a received gem product and the other carries nothing,
 * and each reports its kind by overriding VA with its own GameProgressEventType value.
 */
using GameLogic;

namespace A
{
    public sealed class GemProductReceivedEvent : GNF
    {
        public string ProductId;

        public GemProductReceivedEvent(string productId)
        {
            ProductId = productId;
        }

        public override GameProgressEventType VA => GameProgressEventType.GemProductReceived;
    }

    public sealed class SubscriptionActivatedEvent : GNF
    {
        public override GameProgressEventType VA => GameProgressEventType.SubscriptionActivated;
    }
}
