/*
 * Holds a quest battle's outcome. The constructor hands the level, victory, defeats per element,
 * abort flag, last round, player health, maximum player health and maximum combo to VZF. It keeps
 * the quest line id, food, iron, recruits, xp, gems, loot drops, item and hero id lists, last and
 * maximum enemy health and revives used in read-only fields.
 */
using System.Collections.Generic;
using GameLogic.Battle;
using GameLogic.Map;

namespace A
{
    /// <summary>
    /// Outcome of a quest battle with the rewards it earned.
    /// </summary>
    public sealed class AVF : VZF
    {
        public readonly int ZA;
        public readonly int KA;
        public readonly int AA;
        public readonly int HA;
        public readonly int GA;
        public readonly int VA;
        public readonly int YA;
        public readonly List<string> SA;
        public readonly List<string> WA;
        public readonly int LA;
        public readonly int QA;
        public readonly int UA;

        public AVF(LevelId levelId, int questLineId, bool victory, Dictionary<ElementType, int> defeatedByElement, int food, int iron, int recruits, int xp, int gems, int lootDrops, List<string> items, List<string> heroes, bool aborted, int lastRoundEnded, int lastPlayerHealth, int playerMaxHealth, int lastEnemyHealth, int enemyMaxHealth, int maxCombo, int revivesUsed)
            : base(levelId, victory, defeatedByElement, aborted, lastRoundEnded, lastPlayerHealth, playerMaxHealth, maxCombo)
        {
            ZA = questLineId;
            KA = food;
            AA = iron;
            HA = recruits;
            GA = xp;
            VA = gems;
            YA = lootDrops;
            // The item and hero lists are stored as the very objects the caller passed, so later
            // changes to those lists show here too.
            SA = items;
            WA = heroes;
            LA = lastEnemyHealth;
            QA = enemyMaxHealth;
            UA = revivesUsed;
        }

        public override BattleType BA => BattleType.Quest;
    }
}
