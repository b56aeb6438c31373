using System.Collections.Generic;
using GameLogic;

namespace A
{
    /// <summary>
    /// A mystic vision has been completed; its rewards were given.
    /// </summary>
    public sealed class RPF : GNF
    {
        /// <summary>The rewards.</summary>
        public readonly List<XCI> AA;

        public RPF(List<XCI> rewards)
        {
            AA = rewards;
        }

        public override GameProgressEventType VA => GameProgressEventType.VideoAdsRewardsReceived;
    }
}
