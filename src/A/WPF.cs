using GameLogic.Alliance;

namespace A
{
    /// <summary>
    /// Alliance rank rules. A lower rank value is a higher rank (Leader 0 ... Member 10, None 50
    /// for no alliance).
    /// </summary>
    public static class WPF
    {
        /// <summary>
        /// One rank down; a Member stays a Member.
        /// </summary>
        public static AllianceRank AA(AllianceRank a)
        {
            switch (a)
            {
                case AllianceRank.Leader:
                    return AllianceRank.Coleader;
                case AllianceRank.Coleader:
                    return AllianceRank.Elder;
                default:
                    return AllianceRank.Member;
            }
        }

        /// <summary>
        /// One rank up; a Leader stays a Leader.
        /// </summary>
        public static AllianceRank Z(AllianceRank a)
        {
            switch (a)
            {
                case AllianceRank.Member:
                    return AllianceRank.Elder;
                case AllianceRank.Elder:
                    return AllianceRank.Coleader;
                default:
                    return AllianceRank.Leader;
            }
        }

        /// <summary>
        /// An Elder or above may demote (or, for a Member, kick) a member of lower rank.
        /// </summary>
        public static bool KA(AllianceRank own, AllianceRank member)
        {
            return own <= AllianceRank.Elder && member != AllianceRank.None && own < member;
        }

        /// <summary>
        /// A member may be promoted to a rank still below one's own; the Leader may also hand over
        /// the lead to a Coleader.
        /// </summary>
        public static bool I(AllianceRank own, AllianceRank member)
        {
            if (member == AllianceRank.None || own >= member || own > AllianceRank.Elder)
            {
                return false;
            }
            return own == AllianceRank.Leader || own < Z(member);
        }

        /// <summary>
        /// The Leader and Coleaders may change the alliance's settings.
        /// </summary>
        public static bool FA(AllianceRank own)
        {
            return own <= AllianceRank.Coleader;
        }
    }
}
