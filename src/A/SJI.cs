using System.Collections.Generic;

namespace A
{
    /// <summary>
    /// A mission's definition: its id and what it rewards.
    /// </summary>
    public interface SJI
    {
        string Id { get; }

        int FoodReward { get; }

        int IronReward { get; }

        int GemReward { get; }

        string RewardItemId { get; }

        int RewardItemAmount { get; }

        /// <summary>
        /// The rewards as entries, as THA.OA lists them.
        /// </summary>
        List<XCI> OA();
    }
}
