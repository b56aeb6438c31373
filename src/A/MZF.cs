using System.Collections.Generic;
using GameLogic.Battle;
using GameLogic.Map;

namespace A
{
    /// <summary>
    /// Outcome of a PvP battle: loot and trophies, and the opponent fought. Without a level it
    /// was a raid.
    /// </summary>
    public sealed class MZF : VZF
    {
        public readonly int KA;
        public readonly int AA;
        public readonly int LA;
        public readonly HBF QA;

        public MZF(LevelId levelId, bool victory, int food, int iron, int trophies, bool aborted, Dictionary<ElementType, int> defeatedByElement, int lastRoundEnded, int lastPlayerHealth, int playerMaxHealth, HBF opponent, int maxCombo)
            : base(levelId, victory, defeatedByElement, aborted, lastRoundEnded, lastPlayerHealth, playerMaxHealth, maxCombo)
        {
            KA = food;
            AA = iron;
            LA = trophies;
            QA = opponent;
        }

        public bool MA => I != null;

        public override BattleType BA => BattleType.PvP;
    }
}
