/*
 * Operation of type AllianceChatSeen that carries the time of the last chat message seen.
 */
using GameLogic;
using GameLogicSupport.Json;

namespace A
{
    public sealed class XPF : OperationBase
    {
        [Json] public long LastChatSeenTime;

        public XPF()
        {
        }

        public override OperationType OperationType
        {
            get { return OperationType.AllianceChatSeen; }
        }
    }
}
