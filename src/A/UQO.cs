/*
 * Pending operation built for "WorldCupTournamentResults" entries, reading arena, position and
 * trophiesDelta from its data through by-reference reads.
 */
namespace A
{
    public sealed class UQO : TQO
    {
        private string arena;

        private int position;

        private int trophiesDelta;

        public UQO(DZY data)
        {
            data.WY(ref arena, "arena", (DZY.YZY)null);
            data.WY(ref position, "position", (DZY.YZY)null);
            data.WY(ref trophiesDelta, "trophiesDelta", (DZY.YZY)null);
        }
    }
}
