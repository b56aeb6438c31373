using GameLogic;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// Lifts the block on a player.
    /// </summary>
    public sealed class UnblockPlayerOperation : DNF
    {
        [Json] public string AccountId;

        public override OperationType OperationType => OperationType.UnblockPlayer;
    }
}
