using System.Collections.Generic;
using GameLogic.Battle;
using GameLogic.Map;

namespace A
{
    /// <summary>
    /// Outcome of a titan battle: which titan (DA) and how much damage the player dealt (PA).
    /// </summary>
    public sealed class KVF : VZF
    {
        public readonly string DA;
        public readonly int PA;

        public KVF(LevelId levelId, bool victory, Dictionary<ElementType, int> defeatedByElement, bool aborted, int lastRoundEnded, int lastPlayerHealth, int playerMaxHealth, int maxCombo, string titanId, int damageDealt)
            : base(levelId, victory, defeatedByElement, aborted, lastRoundEnded, lastPlayerHealth, playerMaxHealth, maxCombo)
        {
            DA = titanId;
            PA = damageDealt;
        }

        public override BattleType BA => BattleType.Titan;
    }
}
