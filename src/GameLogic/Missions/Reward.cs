/*
 * Mission and outpost reward values. Amount is set only through the protected Reward(int)
 * constructor. Subclasses add their own read-only data, such as a resource type, a troop count, an
 * element or lottery context.
 */
using GameLogic.Map;

namespace GameLogic.Missions
{

    public abstract class Reward
    {
        /// <summary>
        /// Stays 0 for every subclass whose constructor does not call base(amount), including the
        /// lottery, troop and element rewards.
        /// </summary>
        public readonly int Amount;

        protected Reward()
        {
        }

        protected Reward(int amount)
        {
            Amount = amount;
        }
    }

    public sealed class XpReward : Reward
    {
        public XpReward()
        {
        }
    }

    public sealed class ResourceReward : Reward
    {
        public readonly ResourceType ResourceType;
        public readonly bool Wanted;

        public ResourceReward(ResourceType resourceType, int amount, bool wanted) : base(amount)
        {
            ResourceType = resourceType;
            Wanted = wanted;
        }
    }

    public sealed class ItemReward : Reward
    {
        public ItemReward(int amount) : base(amount)
        {
        }
    }

    public sealed class ExperimentalReward : Reward
    {
        public ExperimentalReward(int amount) : base(amount)
        {
        }
    }

    public sealed class HeroReward : Reward
    {
        public HeroReward() : base()
        {
        }
    }

    public sealed class HeroWithGoldReward : Reward
    {
        public HeroWithGoldReward(int amount) : base(amount)
        {
        }
    }

    public sealed class TrainerReward : Reward
    {
        public TrainerReward() : base()
        {
        }
    }

    public sealed class LotteryTokenReward : Reward
    {
        public readonly bool IsMain;
        public readonly int ProvincesCompleted;

        /// <summary>
        /// The constructor keeps the caller's dictionary itself, so later changes to it show here.
        /// </summary>
        public readonly System.Collections.Generic.Dictionary<Battle.ElementType, int>
            OwnedTrainerHeroesWithHighOrFullTier;

        public LotteryTokenReward(bool isMain, int provincesCompleted,
            System.Collections.Generic.Dictionary<Battle.ElementType, int> ownedTrainerHeroesWithHighOrFullTier)
        {
            IsMain = isMain;
            ProvincesCompleted = provincesCompleted;
            OwnedTrainerHeroesWithHighOrFullTier = ownedTrainerHeroesWithHighOrFullTier;
        }
    }

    public sealed class TrainerWithGoldReward : Reward
    {
        public TrainerWithGoldReward() : base()
        {
        }
    }

    public sealed class LotteryTokenWithGoldReward : Reward
    {
        public readonly bool IsMain;

        public readonly System.Collections.Generic.Dictionary<Battle.ElementType, int>
            OwnedTrainerHeroesWithHighOrFullTier;

        /// <summary>
        /// The trainer dictionary is kept by reference, as in LotteryTokenReward, but there is no
        /// provinces count.
        /// </summary>
        public LotteryTokenWithGoldReward(bool isMain,
            System.Collections.Generic.Dictionary<Battle.ElementType, int> ownedTrainerHeroesWithHighOrFullTier)
        {
            OwnedTrainerHeroesWithHighOrFullTier = ownedTrainerHeroesWithHighOrFullTier;
            IsMain = isMain;
        }
    }

    public sealed class OutpostCraftingReward : Reward
    {
        public OutpostCraftingReward() : base()
        {
        }
    }

    public sealed class TroopReward : Reward
    {
        /// <summary>
        /// Held apart from Amount, which stays 0 for troop rewards.
        /// </summary>
        public readonly int Count;

        public TroopReward(int count)
        {
            Count = count;
        }
    }

    public sealed class ElementHeroReward : Reward
    {
        public readonly Battle.ElementType Element;

        public ElementHeroReward(Battle.ElementType element)
        {
            Element = element;
        }
    }

    public sealed class OutpostHeroReward : Reward
    {
        public OutpostHeroReward() : base()
        {
        }
    }

    public sealed class OutpostLotteryTokenReward : Reward
    {
        public readonly bool IsMain;
        public readonly int ProvincesCompleted;

        public readonly System.Collections.Generic.Dictionary<Battle.ElementType, int>
            OwnedTrainerHeroesWithHighOrFullTier;

        /// <summary>
        /// Takes the same data as LotteryTokenReward, stored in the same way.
        /// </summary>
        public OutpostLotteryTokenReward(bool isMain, int provincesCompleted,
            System.Collections.Generic.Dictionary<Battle.ElementType, int> ownedTrainerHeroesWithHighOrFullTier)
        {
            IsMain = isMain;
            ProvincesCompleted = provincesCompleted;
            OwnedTrainerHeroesWithHighOrFullTier = ownedTrainerHeroesWithHighOrFullTier;
        }
    }

    public sealed class OutpostAscensionReward : Reward
    {
        public OutpostAscensionReward(int amount) : base(amount)
        {
        }
    }
}
