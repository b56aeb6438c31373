using GameLogicSupport.Json;
using JetBrains.Annotations;

namespace GameLogic.Inbox
{
    /// <summary>
    /// Operation tag for deleting a mail; it carries only the mail's id.
    /// </summary>
    public sealed class DeleteMail : A.OperationBase
    {
        [Json] public string MailId;

        public override OperationType OperationType
        {
            get { return OperationType.DeleteMail; }
        }
    }
}
