/*
 * Quest configuration: global switches and probabilities, quest lines keyed by id, and loot tiers.
 * Initialize gives each quest a level id built from its line id and position, and KA reverses that
 * mapping to fetch a quest's config. QuestEntryConfig turns its reward lists into displayed
 * amounts and into a list of item entities.
 */
using System.Collections.Generic;
using GameLogic.Quests;
using GameLogicSupport.Json;

namespace A
{
    public sealed class QuestConfig
    {
        private static string _reserved;

        [Json] public bool Enabled;
        [Json] public int PlayerLevelRequirement;
        [Json] public int MapPositionsCount;
        [Json] public int SimultaneousRecurringQuestsCount;
        [Json] public int RareQuestProbabilityPerMil;
        [Json] public int UncommonQuestProbabilityPerMil;
        [Json, BUF("id")] public Support.IndexedDictionary<string, QuestLineConfig> QuestLines;
        [Json] public List<LootTierConfig> LootTiers;

        /// <summary>
        /// Must run after loading and before KA, since it gives every quest its level id and
        /// fills in displayed reward amounts.
        /// </summary>
        public void Initialize()
        {
            foreach (var line in QuestLines.Values)
            {
                var quests = line.Quests;

                for (var i = 0; i < quests.Count; i++)
                {
                    // The province id is "quest_" plus the line id and the index is the position
                    // in the line; AA strips that prefix back off.
                    quests[i].Level.I = new GameLogic.Map.LevelId("quest_" + line.Id, i);
                    quests[i].UpdateDisplayedRewards();
                }
            }
        }

        public QuestEntryConfig KA(GameLogic.Map.LevelId levelId)
        {
            // For example, province "quest_castle" with index 2 resolves to line "castle" and its
            // third quest; an index beyond the line's quest count throws from the list indexer.
            return QuestLines[AA(levelId)].Quests[levelId.Index];
        }

        public static string AA(GameLogic.Map.LevelId levelId)
        {
            // Drops the first six characters without checking that they match the prefix, so it
            // only works on ids shaped like those Initialize builds; a province id shorter than
            // six characters makes Substring throw.
            return levelId.ProvinceId.Substring("quest_".Length);
        }
    }

    public sealed class QuestLineConfig
    {
        public static int Reserved;

        [Json] public string Id;
        [Json] public QuestLineType Type;
        [Json] public int Duration;
        [Json] public string LootProvince;
        [Json] public int LootItemLimit;
        [Json] public List<QuestEntryConfig> Quests;
        [Json] public int MinDifficultyMultiplierPerMil;
        [Json] public int MaxDifficultyMultiplierPerMil;

        public bool IsRare => Type == QuestLineType.RecurringRare;

        /// <summary>
        /// Any type other than built-in and the three recurring kinds counts as an event line.
        /// </summary>
        public bool KA => Type != QuestLineType.BuiltIn && Type != QuestLineType.RecurringCommon && Type != QuestLineType.RecurringRare && Type != QuestLineType.RecurringUncommon;
    }

    public sealed class QuestEntryConfig
    {
        [Json] public LevelConfiguration Level;
        [Json] public int RecommendedTeamPower;
        [Json] public int GemReward;
        [Json] public string HeroReward;

        [Json] public List<string> ItemRewards;
        [Json] public List<string> ItemRewardsAlternative;
        [Json] public List<CatalogueEntity> RewardsDisplayed;

        [Json] public int LootTier;

        public void UpdateDisplayedRewards()
        {
            // Each displayed entry takes its amount from a source chosen by its type: food, iron,
            // recruits and XP come from the level config, gems from GemReward, and anything else
            // from a count in ItemRewards.
            for (var i = 0; i < RewardsDisplayed.Count; ++i)
            {
                var itmstr = RewardsDisplayed[i];

                switch (itmstr.Type)
                {
                    case GameLogic.Shop.EntityType.Food:
                        itmstr.Amount = Level.FoodReward; break;
                    case GameLogic.Shop.EntityType.Iron:
                        itmstr.Amount = Level.IronReward; break;
                    case GameLogic.Shop.EntityType.Recruits:
                        itmstr.Amount = Level.RecruitsReward; break;
                    case GameLogic.Shop.EntityType.Xp:
                        itmstr.Amount = Level.XpReward; break;
                    case GameLogic.Shop.EntityType.Gem:
                        itmstr.Amount = GemReward; break;
                    default:
                        // Counts copies in ItemRewards only, not in the alternative list. With
                        // ItemRewards ["sword", "sword", "shield"], a displayed "sword" shows 2,
                        // and an id absent from the list shows 0.
                        itmstr.Amount = CountItemRewards(itmstr.Id); break;
                }
            }
        }

        public List<CatalogueEntity> Z(XNF config, UUF random)
        {
            var contents = new List<CatalogueEntity>();
            var list = ItemRewards;
            // The alternative list is only considered when it has entries; in that case the result
            // of random.CA(500) decides between the two lists.
            if (ItemRewardsAlternative.Count > 0 && random.CA(500)) list = ItemRewardsAlternative;
            foreach (var item in list)
            {
                // Each occurrence becomes its own entity with Amount 1, so a repeated id yields
                // repeated entries rather than a larger amount.
                contents.Add(new CatalogueEntity { Amount = 1, Id = item, Type = GameLogic.Shop.EntityType.Item });
            }
            return contents;
        }

        public UUF KA(int seed, int offset)
        {
            // Seed and offset are combined by addition, so seed 1000 with offset 3 gives the same
            // argument, 1003, as seed 1001 with offset 2.
            return UUF.FA(seed + offset);
        }

        private int CountItemRewards(string itemId)
        {
            var count = 0;

            for (var i = 0; i < ItemRewards.Count; ++i)
            {
                if (ItemRewards[i] == itemId)
                {
                    ++count;
                }
            }

            return count;
        }
    }
}
