/*
 * Result of one finished race, filled by KQO.MP and read by whoever displays or applies it.
 */
namespace A
{
    public sealed class JQO
    {
        public int Z;

        public int I;

        public int CO;

        public bool OO;

        public int YO;

        public int ZO;

        public bool PO;

        public bool NO;

        /// <summary>
        /// Total coins credited for the race: the base amount plus the boosted profit, e.g. 100 +
        /// 250 = 350.
        /// </summary>
        public int AO => I + CO;
    }
}
