using System.Collections.Generic;
using GameLogic.Missions;

namespace A
{
    /// <summary>
    /// A mission's definition: its id, its goal and what it rewards.
    /// </summary>
    public interface SJI
    {
        string Id { get; }

        MissionGoal Goal { get; }

        /// <summary>
        /// What the goal counts, e.g. an element's name.
        /// </summary>
        string GoalSubject { get; }

        int FoodReward { get; }

        int IronReward { get; }

        int GemReward { get; }

        string RewardItemId { get; }

        int RewardItemAmount { get; }

        /// <summary>
        /// The rewards as entries, as THA.OA lists them.
        /// </summary>
        List<CatalogueEntity> OA();
    }
}
