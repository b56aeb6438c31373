namespace GameLogic.Inbox
{
    /// <summary>
    /// Operation tag for applying a mail to the user; it carries no data of its own.
    /// </summary>
    public sealed class ApplyMail : Operation
    {
        public override OperationType OperationType
        {
            get { return OperationType.ApplyMail; }
        }

    }
}
