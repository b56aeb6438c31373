/*
 * Progress events built on GNF. Each carries its own payload and reports a fixed event type:
 * trophies, video ad availability, video ad rewards, and XP.
 */
using System.Collections.Generic;
using GameLogicSupport.Json;
using GameLogic;

namespace A
{
    /// <summary>
    /// Trophy change. The constructor takes the amount first and the delta second, the reverse of
    /// the ANF-based events.
    /// </summary>
    public sealed class EPF : GNF
    {
        public readonly int Amount;
        public readonly int Delta;

        public EPF(int amount, int delta)
        {
            Delta = delta;
            Amount = amount;
        }

        public override GameProgressEventType VA { get { return GameProgressEventType.TrophiesChanged; } }
    }

    /// <summary>
    /// KA is true when at least one video ad view is available.
    /// </summary>
    public sealed class CPF : GNF
    {
        public readonly bool KA;

        public CPF(bool rewarded)
        {
            KA = rewarded;
        }

        public override GameProgressEventType VA { get { return GameProgressEventType.VideoAdsChanged; } }
    }

    public sealed class RPF : GNF
    {
        /// <summary>
        /// Holds the list passed in, not a copy.
        /// </summary>
        public List<CatalogueEntity> AA;

        public RPF(List<CatalogueEntity> rewards)
        {
            AA = rewards;
        }

        public override GameProgressEventType VA { get { return GameProgressEventType.VideoAdsRewardsReceived; } }
    }

    /// <summary>
    /// Carries only the XP total, with no delta.
    /// </summary>
    public sealed class GameXpState : GNF
    {
        public readonly int Xp;

        public GameXpState(int xp)
        {
            Xp = xp;
        }

        public override GameProgressEventType VA { get { return GameProgressEventType.XpChanged; } }
    }
}
