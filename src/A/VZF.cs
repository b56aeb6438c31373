using System.Collections.Generic;
using GameLogic.Battle;
using GameLogic.Map;

namespace A
{
    /// <summary>
    /// Outcome of a finished battle: the level, whether it was won, the defeated enemies per
    /// element and the health left on both sides.
    /// </summary>
    public abstract class VZF
    {
        public readonly LevelId I;
        public readonly bool Z;
        public readonly Dictionary<ElementType, int> RA;
        public readonly bool FA;
        public readonly int IA;
        public readonly int JA;
        public readonly int EA;
        public readonly int CA;

        protected VZF(LevelId levelId, bool victory, Dictionary<ElementType, int> defeatedByElement, bool aborted, int lastRoundEnded, int lastPlayerHealth, int playerMaxHealth, int maxCombo)
        {
            I = levelId;
            Z = victory;
            RA = defeatedByElement;
            FA = aborted;
            IA = lastRoundEnded;
            JA = lastPlayerHealth;
            EA = playerMaxHealth;
            CA = maxCombo;
        }

        public abstract BattleType BA { get; }
    }
}
