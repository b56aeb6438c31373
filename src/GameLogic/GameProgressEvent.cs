namespace GameLogic
{
    /// <summary>
    /// Progress event raised when the gem balance changes, carrying both the delta and the
    /// resulting amount.
    /// </summary>
    public sealed class GemsChangedEvent : GameResourceChangedEventBase
    {
        public GemsChangedEvent(int amountDelta, int newAmount)
            : base(amountDelta, newAmount)
        {
        }

        public override GameProgressEventType Type { get { return GameProgressEventType.GemsChanged; } }
    }

    /// <summary>
    /// Progress event raised when the iron amount changes, carrying both the delta and the
    /// resulting amount.
    /// </summary>
    public sealed class IronChangedEvent : GameResourceChangedEventBase
    {
        public IronChangedEvent(int amountDelta, int newAmount)
            : base(amountDelta, newAmount)
        {
        }

        public override GameProgressEventType Type { get { return GameProgressEventType.IronChanged; } }
    }
}
