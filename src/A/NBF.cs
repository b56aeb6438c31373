using System.Collections.Generic;

namespace A
{
    /// <summary>
    /// A troop's hit on one enemy, with the mana its heroes gained from it.
    /// </summary>
    public sealed class NBF : LZF
    {
        public readonly bool YA;
        public readonly bool MA;
        public readonly List<TBF> LA;
        public int FA;

        public NBF(int step, TVF target, int damage, bool critical, bool strongElement, bool weakElement, bool missed, bool withoutHero, bool delayed, List<TBF> manaGained)
            : base(step, target, damage, 0, critical, strongElement, weakElement, missed)
        {
            YA = withoutHero;
            MA = delayed;
            LA = manaGained;
        }
    }
}
