/*
 * Sets up and scores a quest battle on top of the IVF base. The constructor looks up the quest
 * entry and quest line for DI and takes the quest line id and index from the command. It then
 * fixes a per-mil difficulty multiplier, which TI applies to enemy attack, and builds enemies
 * through PI before assigning rewards. Loot reuses CBF.LC with the quest line's loot province,
 * then adds the quest's own hero, item and gem rewards. SC replays the actions and PC returns an
 * AVF.
 */
using System;
using System.Collections.Generic;
using GameLogic;
using GameLogic.Battle;
using GameLogic.Map;
using GameLogic.Shop;

namespace A
{
    public sealed class SBF : IVF
    {
        private readonly int _questLineId;
        private readonly int _questIndex;
        /// <summary>
        /// Per-mil scale fixed once in the constructor from the EA call bounded by the quest line's
        /// minimum and maximum.
        /// </summary>
        private readonly int _difficultyMultiplierPerMil;
        private int _lootDropCount;
        private List<string> _itemRewards;
        private List<string> _heroRewards;
        private int _recruitsReward;
        private int _xpReward;
        private int _gemReward;
        private int _revivesUsed;

        public SBF(OVF gameData, YBF clientCommand, XNF gameConfig)
            : base(gameData, clientCommand, gameConfig)
        {
            UA.Add(ElementType.Red);
            UA.Add(ElementType.Green);
            UA.Add(ElementType.Blue);
            UA.Add(ElementType.Yellow);
            UA.Add(ElementType.Purple);

            QuestEntryConfig questConfig = DA.Quests.KA(DI);
            QuestLineConfig questLineConfig = XUF.IA<QuestLineConfig, string>(QuestConfig.AA(DI), gameConfig.Quests.QuestLines);

            Items = NI(clientCommand.Items);

            _questLineId = clientCommand.ActiveQuestLineId;
            // The quest index is read from the Index of the command's level id.
            _questIndex = clientCommand.CA.Index;

            _difficultyMultiplierPerMil = questConfig.KA(_questLineId, _questIndex).EA(questLineConfig.MinDifficultyMultiplierPerMil, questLineConfig.MaxDifficultyMultiplierPerMil);

            // PI gets false where CBF passes its tutorial flag; it fills XA and returns the
            // enemies used for rewards.
            AssignRewards(questConfig, questLineConfig, PI(questConfig.Level, false, out XA));
        }

        public override BattleType II => BattleType.Quest;

        /// <summary>
        /// Unlike CBF, food, iron and recruits use the level's base amounts with no extra roll, and
        /// no troop rewards are rolled.
        /// </summary>
        private void AssignRewards(QuestEntryConfig questConfig, QuestLineConfig questLine, List<TVF> enemies)
        {
            LevelConfiguration level = questConfig.Level;
            int randomRewardFood = level.FoodReward;
            int randomRewardIron = level.IronReward;
            int randomRewardRecruits = level.RecruitsReward;
            _xpReward = level.XpReward;
            _gemReward = questConfig.GemReward;

            ProvinceConfiguration provinceJson = DA.Map.FA(questLine.LootProvince);

            List<string> equipments;
            CBF.LC(OA, provinceJson, DA.Battle, out equipments, out _heroRewards);

            // Trims only the province equipment, removing the entry at the OA.EA position until
            // the count fits the limit. For example, 5 items and limit 3 remove two. Items added
            // later from the quest's extra rewards are not trimmed.
            while (equipments.Count > questLine.LootItemLimit)
            {
                equipments.RemoveAt(OA.EA(equipments.Count));
            }

            // The quest's fixed hero goes first, ahead of the rolled heroes.
            if (!string.IsNullOrEmpty(questConfig.HeroReward))
            {
                _heroRewards.Insert(0, questConfig.HeroReward);
            }

            _itemRewards = new List<string>();
            _itemRewards.AddRange(equipments);

            // Items and heroes append to their lists, gems add their Amount to the quest's
            // GemReward, and every other entity type is ignored.
            List<CatalogueEntity> additionalRewards = questConfig.Z(DA, questConfig.KA(_questLineId, _questIndex));

            foreach (CatalogueEntity reward in additionalRewards)
            {
                switch (reward.Type)
                {
                    case EntityType.Item:
                        _itemRewards.Add(reward.Id);
                        break;
                    case EntityType.Gem:
                        _gemReward += reward.Amount;
                        break;
                    case EntityType.Hero:
                        _heroRewards.Add(reward.Id);
                        break;
                    default:
                        break;
                }
            }

            PE(randomRewardFood, enemies, enemies.Count / 3, (enemy, amount) => enemy.FoodRewardOnDefeat = amount);
            PE(randomRewardIron, enemies, enemies.Count / 3, (enemy, amount) => enemy.IronRewardOnDefeat = amount);
            PE(randomRewardRecruits, enemies, enemies.Count / 4, (enemy, amount) => enemy.RecruitsRewardOnDefeat = amount);
            // Item drops are spread using the full item count, including the extra quest items.
            PE(_itemRewards.Count, enemies, enemies.Count / 4, (enemy, amount) => enemy.ItemsRewardOnDefeat = amount);
            // Hero drops are spread as a fixed total of 1, not the length of the hero list.
            PE(1, enemies, enemies.Count / 4, (enemy, amount) => enemy.HeroesRewardOnDefeat = amount);
        }

        /// <summary>
        /// Multiplies two per-mil values and scales back with integer division: 1500 and 1200 give
        /// 1500 * 1200 / 1000 = 1800, and any remainder is dropped.
        /// </summary>
        protected override int TI(LevelConfiguration levelJson)
        {
            return _difficultyMultiplierPerMil * levelJson.EnemyAttackMultiplierPerMil / 1000;
        }

        /// <summary>
        /// Adds this enemy's recruit reward and its item, hero and troop drop counts to the totals
        /// PC reports.
        /// </summary>
        protected override void RI(TVF enemy)
        {
            _recruitsReward += enemy.RecruitsRewardOnDefeat;
            _lootDropCount += enemy.ItemsRewardOnDefeat + enemy.HeroesRewardOnDefeat + enemy.TroopsRewardOnDefeat;
        }

        /// <summary>
        /// ReviveHeroes is the only accepted action, and revives count only when IC returns Ok; any
        /// other action type throws CNF.
        /// </summary>
        protected override BattleActionResultCode JI(BattleActionState action)
        {
            switch (action.ActionType)
            {
                case BattleActionType.ReviveHeroes:
                    BattleActionResultCode result = IC();

                    if (result == BattleActionResultCode.Ok)
                        _revivesUsed++;

                    return result;
                default:
                    throw new CNF("Unknown player action " + action.ActionType);
            }
        }

        [PUF]
        public static AVF SC(YBF clientCommand, XNF gameConfig, List<BattleActionState> actions, bool halveFinalScore = false)
        {
            // The object initializer sets GA before IVF.SC replays the actions.
            SBF logic = new SBF(new GVF(), clientCommand, gameConfig)
            {
                GA = halveFinalScore
            };
            IVF.SC(logic, actions);
            return logic.PC();
        }

        /// <summary>
        /// Same victory, abort and health rules as the PvE result, plus the quest line id and gem
        /// reward, and with no troop reward list.
        /// </summary>
        public AVF PC()
        {
            int lastRoundEnded = FC();
            bool battleIsVictory = !JC() && lastRoundEnded > 0;

            Dictionary<ElementType, int> lastEnemyCountByElement = new Dictionary<ElementType, int>();
            int lastEnemyHealth = 0, enemyMaxHealth = 0;

            foreach (List<TVF> enemies in XA)
            {
                foreach (TVF enemy in enemies)
                {
                    enemyMaxHealth += enemy.MaxHealth;

                    if (enemy.GF)
                        lastEnemyHealth += enemy.CurrentHealth;
                    else
                        if (!lastEnemyCountByElement.TryGetValue(enemy.HF, out int count))
                        lastEnemyCountByElement[enemy.HF] = 1;
                    else
                        lastEnemyCountByElement[enemy.HF] = count + 1;
                }
            }

            int lastPlayerHealth = 0, playerMaxHealth = 0;

            foreach (UVF character in Heroes)
            {
                playerMaxHealth += character.MaxHealth;

                if (character.GF)
                    lastPlayerHealth += character.CurrentHealth;
            }

            bool aborted = !battleIsVictory && WC();
            return new AVF(DI,
                        _questLineId,
                        battleIsVictory,
                        lastEnemyCountByElement,
                        LA,
                        QA,
                        _recruitsReward,
                        _xpReward,
                        _gemReward,
                        _lootDropCount,
                        _itemRewards,
                        _heroRewards,
                        aborted,
                        lastRoundEnded,
                        lastPlayerHealth,
                        playerMaxHealth,
                        lastEnemyHealth,
                        enemyMaxHealth,
                        CA,
                        _revivesUsed
                        );
        }
    }
}
