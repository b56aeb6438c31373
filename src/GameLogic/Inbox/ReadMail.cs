using GameLogicSupport.Json;

namespace GameLogic.Inbox
{
    /// <summary>
    /// Operation tag for reading a mail; it carries only the mail's id.
    /// </summary>
    public sealed class ReadMail : A.OperationBase
    {
        [Json] public string MailId;

        public override OperationType OperationType
        {
            get { return OperationType.ReadMail; }
        }

    }
}
