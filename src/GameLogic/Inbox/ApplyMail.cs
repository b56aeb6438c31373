using GameLogicSupport.Json;

namespace GameLogic.Inbox
{
    /// <summary>
    /// Operation tag for applying a mail to the user; it carries only the mail's id.
    /// </summary>
    public sealed class ApplyMail : A.OperationBase
    {
        [Json] public string MailId;

        public override OperationType OperationType
        {
            get { return OperationType.ApplyMail; }
        }

    }
}
