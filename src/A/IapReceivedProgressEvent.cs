using GameLogic;

namespace A
{
    /// <summary>
    /// Raised with the product id of a received gem product.
    /// </summary>
    public sealed class ZEI : GNF
    {
        public string ProductId;

        public ZEI(string productId)
        {
            ProductId = productId;
        }

        public override GameProgressEventType VA => GameProgressEventType.GemProductReceived;
    }

    /// <summary>
    /// Carries no data; the event type alone signals activation.
    /// </summary>
    public sealed class VEI : GNF
    {
        public override GameProgressEventType VA => GameProgressEventType.SubscriptionActivated;
    }
}
