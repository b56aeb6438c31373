/*
 * Plain integers; BAF reads KA, AA and IA only.
 */
using GameLogic.Battle;

namespace A
{
    public sealed class PAF
    {
        public int I;

        public int Z;

        public int KA;

        public int AA;

        public int FA;

        public int IA;
    }
}
