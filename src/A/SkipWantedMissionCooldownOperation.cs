using GameLogic;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// Pays to end the cooldown of the wanted mission MissionId.
    /// </summary>
    public sealed class SkipWantedMissionCooldownOperation : OperationBase
    {
        [Json] public string MissionId;

        public override OperationType OperationType => OperationType.SkipWantedMissionCooldown;
    }
}
