using GameLogic.Alliance;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// An alliance as the player sees it, with the player's own rank in it and, if it hunts one,
    /// its titan.
    /// </summary>
    public sealed class YPF
    {
        [Json] public int Id;
        [Json] public string Name;
        [Json] public string Description;
        [Json] public string SymbolId;
        [Json] public string LeaderName;
        [Json] public int Score;
        [Json] public int Trophies;
        [Json] public int TitanScore;
        [Json] public int MembersCount;
        [Json] public int TrophyRequirement;
        [Json] public AllianceRank Rank;
        [Json] public AllianceType Type;
        [Json(Optional = true)] public GRI TitanState;
        [Json] public bool CanAttackTitan;

        /// <summary>
        /// Shallow copy: the titan is shared with the original, not cloned.
        /// </summary>
        public YPF I()
        {
            return (YPF)MemberwiseClone();
        }
    }
}
