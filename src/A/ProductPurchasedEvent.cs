using GameLogic;

namespace A
{
    /// <summary>
    /// Carries the purchased product's config so listeners can read its type and contents.
    /// </summary>
    public sealed class HCI : GNF
    {
        public readonly OCI Product;

        public HCI(OCI product)
        {
            Product = product;
        }

        public override GameProgressEventType VA => GameProgressEventType.ProductPurchased;
    }
}
