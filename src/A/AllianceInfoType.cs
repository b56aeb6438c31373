/*
 * Kinds of alliance notice, including confirmations for leaving, kicking, promoting and demoting.
 */
namespace A
{
    public enum AllianceInfoType
    {
        Generic,
        ComingSoon,
        EmptyName,
        Created,
        Joined,
        NotJoined,
        ConfirmLeave,
        ConfirmKick,
        ConfirmPromote,
        ConfirmDemote,
    }
}
