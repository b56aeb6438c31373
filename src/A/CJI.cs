using System.Collections.Generic;
using GameLogic.Battle;

namespace A
{
    /// <summary>
    /// Tells the missions how a quest battle ended: won or not, the loot drops and the enemies
    /// defeated per element.
    /// </summary>
    public sealed class CJI
    {
        public readonly bool I;
        public readonly int Z;
        public readonly Dictionary<ElementType, int> KA;

        public CJI(bool victory, int lootDrops, Dictionary<ElementType, int> defeatedByElement)
        {
            I = victory;
            Z = lootDrops;
            KA = defeatedByElement;
        }
    }
}
