using A;
using GameLogicSupport.Json;

namespace GameLogic.Inbox
{
    /// <summary>
    /// Removes a mail from the inbox.
    /// </summary>
    public sealed class OFI : DNF
    {
        [Json] public string MailId;

        public override OperationType OperationType => OperationType.DeleteMail;
    }
}
