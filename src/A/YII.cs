using System.Collections.Generic;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// A province of the campaign map: its levels and the weighted loot its battles roll.
    /// Weight index 0 of a weight list means no reward.
    /// </summary>
    public sealed class YII
    {
        [Json] public string Id;
        [Json] public List<RII> Levels;
        [Json(Optional = true)] public bool AttackHeroesWithHigherHealth;
        [Json(Optional = true)] public List<int> TroopRewardWeights;
        [Json(Optional = true)] public List<List<SII>> CraftingRewardsByRarity;
        [Json(Optional = true)] public List<int> CraftingRarityWeights;
        [Json(Optional = true)] public int CraftingRewardLimit;
        [Json(Optional = true)] public List<List<SII>> AscensionRewardsByRarity;
        [Json(Optional = true)] public List<int> AscensionRarityWeights;
        [Json(Optional = true)] public int AscensionRewardLimit;
        [Json(Optional = true)] public List<SII> RewardHeroes;
        [Json(Optional = true)] public List<int> HeroRewardWeights;
        [Json(Optional = true)] public HeroDraws TrainerHeroReward;

        /// <summary>
        /// Ids of every crafting and ascension item the province's battles can give.
        /// </summary>
        public List<string> I
        {
            get
            {
                List<string> ids = new List<string>();
                foreach (List<SII> rewards in CraftingRewardsByRarity)
                {
                    ids.AddRange(rewards.ConvertAll(reward => reward.Id));
                }
                foreach (List<SII> rewards in AscensionRewardsByRarity)
                {
                    ids.AddRange(rewards.ConvertAll(reward => reward.Id));
                }
                return ids;
            }
        }

        /// <summary>
        /// Ids of the heroes the province's battles can give.
        /// </summary>
        public List<string> Z
        {
            get { return RewardHeroes.ConvertAll(reward => reward.Id); }
        }

        /// <summary>
        /// Crafting rewards of a rarity, numbered from 1.
        /// </summary>
        public List<SII> JA(int rarity)
        {
            return CraftingRewardsByRarity[rarity - 1];
        }

        /// <summary>
        /// Ascension rewards of a rarity, numbered from 1.
        /// </summary>
        public List<SII> EA(int rarity)
        {
            return AscensionRewardsByRarity[rarity - 1];
        }

        /// <summary>
        /// Draws made with the same weights; a draw of index 0 gives nothing.
        /// </summary>
        public sealed class HeroDraws
        {
            [Json] public int Draws;
            [Json] public List<int> Weights;
        }
    }
}
