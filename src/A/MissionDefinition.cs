using System.Collections.Generic;
using GameLogic.Missions;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// One mission of the config: its goal (GoalAmount of Goal, narrowed by GoalSubject), the
    /// stronghold level it waits for and its rewards.
    /// </summary>
    public sealed class MissionDefinition : SJI
    {
        [Json] public string Id { get; set; }
        [Json] public string Icon;
        [Json(Optional = true)] public int RequiredStrongholdLevel;
        [Json] public MissionGoal Goal { get; set; }
        [Json(Optional = true)] public string GoalSubject { get; set; }
        [Json] public int GoalAmount;
        [Json(Optional = true)] public int FoodReward { get; set; }
        [Json(Optional = true)] public int IronReward { get; set; }
        [Json(Optional = true)] public int GemReward { get; set; }
        [Json(Optional = true)] public string RewardItemId { get; set; }
        [Json(Optional = true)] public int RewardItemAmount { get; set; }

        public List<XCI> OA()
        {
            return THA.OA(this);
        }
    }
}
