using System.Collections.Generic;
using GameLogic;

namespace A
{
    /// <summary>
    /// Rewards granted for a product.
    /// </summary>
    public sealed class JRI : GNF
    {
        /// <summary>The product id.</summary>
        public readonly string DA;

        /// <summary>The rewards.</summary>
        public readonly List<XCI> AA;

        public JRI(string productId, List<XCI> rewards)
        {
            DA = productId;
            AA = rewards;
        }

        public override GameProgressEventType VA => GameProgressEventType.ShopPackageReceived;
    }
}
