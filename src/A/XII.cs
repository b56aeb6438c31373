using System.Collections.Generic;
using GameLogic;

namespace A
{
    /// <summary>
    /// Raised when a mission is completed, with the rewards it gave (AA).
    /// </summary>
    public sealed class XII : GNF
    {
        public readonly List<CatalogueEntity> AA;

        public XII(List<CatalogueEntity> rewards)
        {
            AA = rewards;
        }

        public override GameProgressEventType VA => GameProgressEventType.MissionsUpdated;
    }
}
