using System.Collections.Generic;
using GameLogic.Battle;

namespace A
{
    /// <summary>
    /// Tells the missions how a campaign battle ended: won or not, the loot drops and the enemies
    /// defeated per element.
    /// </summary>
    public sealed class MII
    {
        public readonly bool I;
        public readonly int Z;
        public readonly Dictionary<ElementType, int> KA;

        public MII(bool victory, int lootDrops, Dictionary<ElementType, int> defeatedByElement)
        {
            I = victory;
            Z = lootDrops;
            KA = defeatedByElement;
        }
    }
}
