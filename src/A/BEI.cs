/*
 * Read-only shop state for screens. It holds pending transactions by key, reward and subscription
 * flags, lottery and offer countdowns, the active offer and the count of newly unlocked rotation
 * items. It also answers gem prices, currency and purchase checks, limited-offer and tutorial-free
 * checks, refill checks and each rotation slot's state.
 */
using System.Collections.Generic;
using GameLogic;
using GameLogic.Shop;

namespace A
{
    /// <summary>
    /// The shop state as the screens read it: prices, purchase checks, offers, lottery timers and
    /// rotating slots.
    /// </summary>
    public interface BEI
    {
        Dictionary<string, ShopPendingOperation> Transactions { get; }

        bool FacebookRewardReceived { get; }

        bool IsSubscriptionActive { get; }

        TNF FreeMagicLotteryCountdown { get; }

        bool FreeMagicLotteryAvailable { get; }

        bool LotteryPromotionAvailable { get; }

        TNF Countdown { get; }

        bool HasActiveOffer { get; }

        string ActiveOfferProductId { get; }

        int Slot1And2And3NewlyUnlockedItems { get; }

        int GetGemPrice(string productId);

        bool CanPayWithCurrency(string productId);

        OperationResult CanPurchase(string productId);

        bool CanShowLimitedOffer(string productId);

        bool IsFreeByTutorial(string productId);

        OperationResult CanRefillResource(ResourceType type, int amount);

        MEI GetRotationState(ProductRotationSlot slot);
    }
}
