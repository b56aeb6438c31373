/*
 * A progress event holding the purchased catalogue product in a readonly field set once by the
 * constructor, with VA reporting ProductPurchased.
 */
using GameLogic;

namespace A
{
    public sealed class ProductPurchasedEvent : GNF
    {
        public readonly CatalogueProduct Product;

        public ProductPurchasedEvent(CatalogueProduct product)
        {
            Product = product;
        }

        public override GameProgressEventType VA => GameProgressEventType.ProductPurchased;
    }
}
