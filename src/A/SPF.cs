using GameLogic.Alliance;
using GameLogicSupport.Json;
using JetBrains.Annotations;

namespace A
{
    /// <summary>
    /// A member of an alliance and the member's rank in it; on a leaderboard, a player and the
    /// alliance the player is in.
    /// </summary>
    public sealed class SPF : VNF
    {
        [Json] public AllianceRank Rank;
        [Json(Optional = true)] public OPF AllianceMembership;

        [UsedImplicitly]
        public SPF()
        {
        }
    }
}
