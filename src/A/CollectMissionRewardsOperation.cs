using GameLogic;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// Collects the rewards of the finished mission track TrackId.
    /// </summary>
    public sealed class CollectMissionRewardsOperation : OperationBase
    {
        [Json] public string TrackId;

        public override OperationType OperationType => OperationType.CollectMissionRewards;
    }
}
