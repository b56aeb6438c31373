using GameLogic.Alliance;
using GameLogicSupport.Json;
using JetBrains.Annotations;

namespace A
{
    /// <summary>
    /// A member of an alliance and the member's rank in it.
    /// </summary>
    public sealed class SPF : VNF
    {
        [Json] public AllianceRank Rank;

        [UsedImplicitly]
        public SPF()
        {
        }
    }
}
