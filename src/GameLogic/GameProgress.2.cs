using System.Collections.Generic;
using GameLogicSupport.Json;

namespace GameLogic
{
    /// <summary>
    /// Trophy change event carrying the new total and the delta.
    /// </summary>
    public sealed class GameTrophiesState : GameProgressEvent
    {
        public readonly int Amount;
        public readonly int Delta;

        public GameTrophiesState(int amount, int delta)
        {
            Delta = delta;
            Amount = amount;
        }

        public override GameProgressEventType Type { get { return GameProgressEventType.TrophiesChanged; } }
    }

    /// <summary>
    /// Rewarded is true when at least one video ad view is available.
    /// </summary>
    public sealed class VideoAdsChangedEvent : GameProgressEvent
    {
        public readonly bool Rewarded;

        public VideoAdsChangedEvent(bool rewarded)
        {
            Rewarded = rewarded;
        }

        public override GameProgressEventType Type { get { return GameProgressEventType.VideoAdsChanged; } }
    }

    /// <summary>
    /// Lists the currencies granted for watching a video ad.
    /// </summary>
    public sealed class VideoAdsRewardsReceivedEvent : GameProgressEvent
    {
        public List<GameCurrency> Rewards;

        public VideoAdsRewardsReceivedEvent(List<GameCurrency> rewards)
        {
            Rewards = rewards;
        }

        public override GameProgressEventType Type { get { return GameProgressEventType.VideoAdsRewardsReceived; } }
    }

    /// <summary>
    /// XP change event carrying the new XP value.
    /// </summary>
    public sealed class GameXpState : GameProgressEvent
    {
        public readonly int Xp;

        public GameXpState(int xp)
        {
            Xp = xp;
        }

        public override GameProgressEventType Type { get { return GameProgressEventType.XpChanged; } }
    }
}
