using GameLogic;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// Collects the rewards of the finished wanted mission MissionId.
    /// </summary>
    public sealed class CollectWantedMissionRewardsOperation : OperationBase
    {
        [Json] public string MissionId;

        public override OperationType OperationType => OperationType.CollectWantedMissionRewards;
    }
}
