using GameLogic;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// Lifts the block on a player.
    /// </summary>
    public sealed class UnblockPlayerOperation : OperationBase
    {
        [Json] public string AccountId;

        public override OperationType OperationType => OperationType.UnblockPlayer;
    }
}
