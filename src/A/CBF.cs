/*
 * Sets up and scores a PvE map battle on top of the IVF base. The constructor adds the five
 * elements to UA and loads the level and province configuration for DI. It then builds enemies
 * through PI, which also fills XA, and fixes every reward in AssignRewards before any action is
 * replayed. The static SC entry creates an instance over a fresh GVF, sets GA, replays the action
 * list through IVF.SC and calls PC, which reads the final state into a BZF. LC is public and
 * static and SBF calls it as well, so changing its rolls also changes quest loot.
 */
using System;
using System.Collections.Generic;
using GameLogic;
using GameLogic.Battle;
using GameLogic.Map;
using GameLogic.Shop;
using GameLogic.Tutorials;

namespace A
{
    public sealed class CBF : IVF
    {
        /// <summary>
        /// Running sum of the item, hero and troop drop counts added by RI; PC reports it as is.
        /// </summary>
        private int _lootDropCount;
        private List<string> _itemRewards;
        private List<string> _heroRewards;
        private List<string> _troopRewards;
        private int _recruitsReward;
        private int _xpReward;
        /// <summary>
        /// Counts only ReviveHeroes actions whose IC result is Ok.
        /// </summary>
        private int _revivesUsed;

        public CBF(OVF gameData, IBF clientCommand, XNF gameConfig)
            : base(gameData, clientCommand, gameConfig)
        {
            UA.Add(ElementType.Red);
            UA.Add(ElementType.Green);
            UA.Add(ElementType.Blue);
            UA.Add(ElementType.Yellow);
            UA.Add(ElementType.Purple);

            LevelConfiguration levelJson = DA.Map.IA(DI);
            ProvinceConfiguration provinceJson = DA.Map.FA(DI.ProvinceId);

            ZA = provinceJson.AttackHeroesWithHigherHealth;

            Items = NI(clientCommand.Items);


            // True only when the command has tutorial modifiers and they contain
            // BattleGuaranteedHit; a null modifier set reads as false instead of throwing.
            bool battleIsGuaranteedMiss = clientCommand.TutorialBattleModifiers != null && clientCommand.TutorialBattleModifiers.I(GameLogicModifier.BattleGuaranteedHit);

            // PI fills XA through its out parameter, and the list it returns is what AssignRewards
            // spreads rewards across.
            AssignRewards(levelJson, provinceJson, PI(levelJson, battleIsGuaranteedMiss, out XA));
        }

        public override BattleType II => BattleType.PvE;

        /// <summary>
        /// Food, iron and recruits each start from the level's base amount plus an OA.EA value
        /// bounded by the configured extra maximum + 1. Items and heroes come from LC, and troops
        /// from one RollTroopRewards roll. PE then spreads each total over the enemies through the
        /// setter lambda.
        /// </summary>
        private void AssignRewards(LevelConfiguration levelJson, ProvinceConfiguration provinceJson, List<TVF> enemies)
        {
            int randomRewardFood = levelJson.FoodReward + OA.EA(DA.Battle.RewardExtraFoodMaximum + 1);
            int randomRewardIron = levelJson.IronReward + OA.EA(DA.Battle.RewardExtraIronMaximum + 1);
            int randomRewardRecruits = levelJson.RecruitsReward + OA.EA(DA.Battle.RewardExtraRecruitsMaximum + 1);
            LC(OA, provinceJson, DA.Battle, out _itemRewards, out _heroRewards);
            _xpReward = levelJson.XpReward;
            _troopRewards = RollTroopRewards(provinceJson);

            // The third PE argument is an integer division. With 9 enemies, food and iron use 9 /
            // 3 = 3, while recruits, items and heroes use 9 / 4 = 2. With fewer than 4 enemies the
            // latter three get 0.
            PE(randomRewardFood, enemies, enemies.Count / 3, (enemy, amount) => enemy.FoodRewardOnDefeat = amount);
            PE(randomRewardIron, enemies, enemies.Count / 3, (enemy, amount) => enemy.IronRewardOnDefeat = amount);
            PE(randomRewardRecruits, enemies, enemies.Count / 4, (enemy, amount) => enemy.RecruitsRewardOnDefeat = amount);
            // Items and heroes pass only list counts; the id lists themselves go into the BZF
            // built by PC.
            PE(_itemRewards.Count, enemies, enemies.Count / 4, (enemy, amount) => enemy.ItemsRewardOnDefeat = amount);
            PE(_heroRewards.Count, enemies, enemies.Count / 4, (enemy, amount) => enemy.HeroesRewardOnDefeat = amount);
        }

        /// <summary>
        /// Returns either an empty list or a list holding one troop id.
        /// </summary>
        private List<string> RollTroopRewards(ProvinceConfiguration provinceJson)
        {
            List<string> result = new List<string>();

            int index = HNF.NI(OA, provinceJson.TroopRewardWeights);

            // Weighted index 0 means no troop reward. Higher indexes are shifted down by one to
            // pick a recruits group, so index 3 reads recruits[2].
            if (index > 0)
            {
                index--;

                List<List<string>> recruits = DA.Battle.YA(ElementType.All, true);

                result.Add(QE(recruits[index]));
            }

            return result;
        }

        /// <summary>
        /// Item rewards are the crafting rolls followed by the ascension rolls. Hero rewards start
        /// with a weighted draw from RewardHeroes. One more hero is added for each
        /// TrainerHeroReward draw whose weighted index is above 0.
        /// </summary>
        public static void LC(UUF rng, ProvinceConfiguration provinceJson, BattleConfiguration battleConfig, out List<string> itemRewards, out List<string> characterRewards)
        {
            itemRewards = new List<string>();
            itemRewards.AddRange(RollBonusRewards(rng, rarity => provinceJson.JA(rarity), provinceJson.CraftingRarityWeights, provinceJson.CraftingRewardLimit));
            itemRewards.AddRange(RollBonusRewards(rng, rarity => provinceJson.EA(rarity), provinceJson.AscensionRarityWeights, provinceJson.AscensionRewardLimit));

            // The weighted index picked from HeroRewardWeights is used as a count. Index 0 yields
            // no heroes, and index 2 yields two independent picks from RewardHeroes.
            characterRewards = PickWeightedRewards(rng, provinceJson.RewardHeroes, HNF.NI(rng, provinceJson.HeroRewardWeights));

            for (int i = 0; i < provinceJson.TrainerHeroReward.Draws; i++)
            {
                int index = HNF.NI(rng, provinceJson.TrainerHeroReward.Weights);

                if (index > 0)
                {
                    // RA receives the raw weighted index here, without the minus one that
                    // RollTroopRewards applies.
                    List<string> heroIds = battleConfig.RA(index);
                    characterRewards.Add(heroIds[rng.EA(heroIds.Count)]);
                }
            }
        }

        /// <summary>
        /// A limit below 2, including 0 and negatives, gives exactly one reward. Otherwise the
        /// count comes from rng.EA called with max(1, limit - 2) and the limit: limit 5 passes 3
        /// and 5, and limit 2 passes 1 and 2.
        /// </summary>
        private static List<string> RollBonusRewards(UUF rng, Func<int, List<ItemProbability>> getBonusRewardsList, List<int> weightsList, int rewardLimit)
        {
            List<string> result = new List<string>();

            int numberOfRewards;

            if (rewardLimit < 2)
                numberOfRewards = 1;
            else
                numberOfRewards = rng.EA(Math.Max(1, rewardLimit - 2), rewardLimit);

            // Each reward rolls its own rarity as the weighted index plus 1, so index 0 requests
            // rarity 1. One entry is then picked by weight from that rarity's list.
            for (int i = 0; i < numberOfRewards; i++)
                result.AddRange(PickWeightedRewards(rng, getBonusRewardsList.Invoke(HNF.NI(rng, weightsList) + 1), 1));

            return result;
        }

        /// <summary>
        /// Picks quantity ids by weight with replacement, so the same id can appear more than once;
        /// a quantity of 0 or less returns an empty list.
        /// </summary>
        private static List<string> PickWeightedRewards(UUF rng, List<ItemProbability> bonusRewardsList, int quantity)
        {
            List<string> chosenRewards = new List<string>();
            // Built to match bonusRewardsList entry for entry, so the index HNF.NI returns also
            // indexes bonusRewardsList.
            List<int> totalWeights = new List<int>();

            foreach (ItemProbability reward in bonusRewardsList)
                totalWeights.Add(reward.Weight);

            for (int i = 0; i < quantity; i++)
                chosenRewards.Add(bonusRewardsList[HNF.NI(rng, totalWeights)].Id);

            return chosenRewards;
        }

        /// <summary>
        /// Adds this enemy's recruit reward and its item, hero and troop drop counts to the totals
        /// PC reports; food and iron are not summed here.
        /// </summary>
        protected override void RI(TVF enemy)
        {
            _recruitsReward += enemy.RecruitsRewardOnDefeat;
            _lootDropCount += enemy.ItemsRewardOnDefeat + enemy.HeroesRewardOnDefeat + enemy.TroopsRewardOnDefeat;
        }

        /// <summary>
        /// ReviveHeroes is the only accepted action; any other action type throws CNF.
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

        /// <summary>
        /// GA is set before IVF.SC replays the actions, and PC reads the result only after the
        /// replay finishes.
        /// </summary>
        [PUF]
        public static BZF SC(IBF clientCommand, XNF gameConfig, List<BattleActionState> actions, bool halveFinalScore = false)
        {
            CBF logic = new CBF(new GVF(), clientCommand, gameConfig);
            logic.GA = halveFinalScore;
            IVF.SC(logic, actions);
            return logic.PC();
        }

        /// <summary>
        /// Victory needs JC() to be false and at least one ended round, so a battle that stopped at
        /// round 0 is never a victory. Enemy max health sums every enemy in every wave.
        /// </summary>
        public BZF PC()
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

                    // Enemies with GF set add their current health. All others are counted per HF
                    // element, starting at 1 the first time an element is seen.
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

            // aborted can be true only when the battle is not a victory.
            bool aborted = !battleIsVictory && WC();
            return new BZF(DI,
                        battleIsVictory,
                        lastEnemyCountByElement,
                        LA,
                        QA,
                        _recruitsReward,
                        _xpReward,
                        _lootDropCount,
                        _itemRewards,
                        _heroRewards,
                        _troopRewards,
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
