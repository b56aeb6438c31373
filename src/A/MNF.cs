using GameLogicSupport.Json;
using JetBrains.Annotations;

namespace A
{
    /// <summary>
    /// Another player's profile as shown in the player info popup: the overview, ranking, alliance
    /// membership, last activity and the defence team (null when not shown).
    /// </summary>
    public sealed class MNF : VNF
    {
        [Json(Optional = true)] public int RankingPosition;
        [Json(Optional = true)] public OPF AllianceMembership;
        [Json(Optional = true)] public long LastActiveTime;
        [Json(Optional = true)] public NZF Team;

        [UsedImplicitly]
        public MNF()
        {
        }
    }
}
