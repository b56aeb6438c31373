using System.Collections.Generic;
using GameLogic.Battle;

namespace A
{
    /// <summary>
    /// Tells the missions how a PvP battle ended: won or not and the enemies defeated per element.
    /// </summary>
    public sealed class AJI
    {
        public readonly bool I;
        public readonly Dictionary<ElementType, int> Z;

        public AJI(bool victory, Dictionary<ElementType, int> defeatedByElement)
        {
            I = victory;
            Z = defeatedByElement;
        }
    }
}
