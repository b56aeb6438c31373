using A;
using GameLogicSupport.Json;

namespace GameLogic.Inbox
{
    /// <summary>
    /// Marks a mail as read.
    /// </summary>
    public sealed class TFI : DNF
    {
        [Json] public string MailId;

        public override OperationType OperationType => OperationType.ReadMail;
    }
}
