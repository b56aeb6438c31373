/*
 * Orders alliance members either by trophies or by rank.
 */
namespace A
{
    public enum AllianceMembersSorting
    {
        ByTrophies,
        ByRank
    }
}
