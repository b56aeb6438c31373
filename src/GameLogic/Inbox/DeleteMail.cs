using JetBrains.Annotations;

namespace GameLogic.Inbox
{
    /// <summary>
    /// Operation tag for deleting a mail; it carries no data of its own.
    /// </summary>
    public sealed class DeleteMail : Operation
    {
        public override OperationType OperationType
        {
            get { return OperationType.DeleteMail; }
        }
    }
}
