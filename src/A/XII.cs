using System.Collections.Generic;
using GameLogic;

namespace A
{
    /// <summary>
    /// Raised when a mission is completed, with the rewards it gave (AA).
    /// </summary>
    public sealed class XII : GNF
    {
        public readonly List<XCI> AA;

        public XII(List<XCI> rewards)
        {
            AA = rewards;
        }

        public override GameProgressEventType VA => GameProgressEventType.MissionsUpdated;
    }
}
