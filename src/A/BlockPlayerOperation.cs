using GameLogic;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// Blocks a player, reporting the chat message that led to it.
    /// </summary>
    public sealed class BlockPlayerOperation : OperationBase
    {
        [Json] public string AccountId;
        [Json] public string Message;
        [Json] public long MessageTime;
        [Json] public string ChatRoom;
        [Json] public int AllianceId;

        public override OperationType OperationType => OperationType.BlockPlayer;
    }
}
