/*
 * Permission rules for alliance ranks, ordered Leader, Coleader, Elder, Member, with None meaning
 * no membership. The helpers are pure switches on the rank enum. The two step functions throw CNF
 * for ranks they cannot move from, and the permission checks return false for ranks they do not
 * list.
 */
namespace GameLogic.Alliance
{
    public static class GameAllianceUtils
    {
        /// <summary>
        /// Leader may remove anyone except a Leader. Coleader may remove only Members. Every other
        /// rank, including Elder, may remove no one.
        /// </summary>
        public static bool CanRemoveMember(AllianceRank inviterRank, AllianceRank removedRank)
        {
            switch (inviterRank) {
                case AllianceRank.Leader:
                    return removedRank != AllianceRank.Leader;
                case AllianceRank.Coleader:
                    return removedRank == AllianceRank.Member;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Moves one step up. Leader has no higher rank and None is not a rank, so both reach the
        /// throwing default.
        /// </summary>
        public static AllianceRank PreviousHigherRank(AllianceRank rank)
        {
            switch (rank) {
                case AllianceRank.Coleader:
                    return AllianceRank.Leader;
                case AllianceRank.Elder:
                    return AllianceRank.Coleader;
                case AllianceRank.Member:
                    return AllianceRank.Elder;
                default:
                    throw new A.CNF("Unknown alliance rank " + rank);
            }
        }

        /// <summary>
        /// Unlike removal, Elders may change Members' ranks and Coleaders may also change Elders'.
        /// Leader may change any rank except Leader.
        /// </summary>
        public static bool CanChangeRank(AllianceRank inviterRank, AllianceRank currentRank)
        {
            switch (inviterRank) {
                case AllianceRank.Leader:
                    return currentRank != AllianceRank.Leader;
                case AllianceRank.Coleader:
                    return currentRank == AllianceRank.Member || currentRank == AllianceRank.Elder;
                case AllianceRank.Elder:
                    return currentRank == AllianceRank.Member;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Moves one step down; Member steps down to None, while None itself throws.
        /// </summary>
        public static AllianceRank NextLowerRank(AllianceRank rank)
        {
            switch (rank) {
                case AllianceRank.Leader:
                    return AllianceRank.Coleader;
                case AllianceRank.Coleader:
                    return AllianceRank.Elder;
                case AllianceRank.Elder:
                    return AllianceRank.Member;
                case AllianceRank.Member:
                    return AllianceRank.None;
                default:
                    throw new A.CNF("Unknown alliance rank " + rank);
            }
        }

        /// <summary>
        /// Elders and Members cannot invite.
        /// </summary>
        public static bool CanInviteOthers(AllianceRank inviterRank)
        {
            return inviterRank == AllianceRank.Leader || inviterRank == AllianceRank.Coleader;
        }

        [A.PUF]
        public static bool CanLeave(AllianceRank inviterRank)
        {
            return inviterRank != AllianceRank.None;
        }
    }
}
