namespace GameLogic.Inbox
{
    /// <summary>
    /// Operation tag for reading a mail; it carries no data of its own.
    /// </summary>
    public sealed class ReadMail : Operation
    {
        public override OperationType OperationType
        {
            get { return OperationType.ReadMail; }
        }

    }
}
