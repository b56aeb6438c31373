/*
 * Holds a campaign battle's outcome. The constructor hands the level, victory, defeats per
 * element, abort flag, last round, player health, maximum player health and maximum combo to VZF.
 * It keeps food, iron, recruits, xp, loot drops, item, hero and troop id lists, last and maximum
 * enemy health and revives used in read-only fields.
 */
using System.Collections.Generic;
using GameLogic.Battle;
using GameLogic.Map;

namespace A
{
    /// <summary>
    /// Outcome of a campaign battle with the rewards it earned.
    /// </summary>
    public sealed class BZF : VZF
    {
        public readonly int KA;
        public readonly int AA;
        public readonly int HA;
        public readonly int GA;
        public readonly int YA;
        public readonly List<string> SA;
        public readonly List<string> WA;
        public readonly List<string> TA;
        public readonly int LA;
        public readonly int QA;
        public readonly int UA;

        public BZF(LevelId levelId, bool victory, Dictionary<ElementType, int> defeatedByElement, int food, int iron, int recruits, int xp, int lootDrops, List<string> items, List<string> heroes, List<string> troops, bool aborted, int lastRoundEnded, int lastPlayerHealth, int playerMaxHealth, int lastEnemyHealth, int enemyMaxHealth, int maxCombo, int revivesUsed)
            : base(levelId, victory, defeatedByElement, aborted, lastRoundEnded, lastPlayerHealth, playerMaxHealth, maxCombo)
        {
            KA = food;
            AA = iron;
            HA = recruits;
            GA = xp;
            YA = lootDrops;
            SA = items;
            WA = heroes;
            TA = troops;
            LA = lastEnemyHealth;
            QA = enemyMaxHealth;
            UA = revivesUsed;
        }

        /// <summary>
        /// Reported as PvE, while AVF reports Quest; unlike AVF, it has a troop list but no quest
        /// line id or gems.
        /// </summary>
        public override BattleType BA => BattleType.PvE;
    }
}
