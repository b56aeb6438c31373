/*
 * Configuration for XP levels, read from JSON as a list of per-level settings with caps and gem
 * and item rewards. Validate walks every level's item rewards and passes each item id, together
 * with the inventory item table, to XUF.OA.
 */
using System.Collections.Generic;
using GameLogicSupport.Json;

namespace A
{
    public sealed class ProgressionConfig
    {
        /// <summary>
        /// Entry i describes level i + 1: ProgressionState reads the current level at index XpLevel
        /// - 1 and the next one at index XpLevel.
        /// </summary>
        [Json] public List<XpLevelConfig> XpLevels;

        public void Validate(XNF config)
        {
            foreach (var level in XpLevels)
            {
                foreach (var reward in level.ItemsReward)
                {
                    XUF.OA(reward.ItemId, config.Inventory.Items, "ProgressionConfiguration.cs:17");
                }
            }
        }
    }

    public sealed class XpLevelConfig
    {
        [Json] public int Level;
        /// <summary>
        /// The XP needed to climb into this level from the one below; ProgressionState subtracts it
        /// from accumulated progress on each level-up.
        /// </summary>
        [Json] public int RequiredXp;
        [Json] public int MaximumPveEnergy;
        [Json] public int MaximumTeamCost;
        [Json] public int HeroRosterCap;

        [Json] public int GemReward;
        [Json] public List<ItemRewardConfig> ItemsReward;
    }

    public sealed class ItemRewardConfig
    {
        [Json] public string ItemId;
        [Json] public int Amount;
    }
}
