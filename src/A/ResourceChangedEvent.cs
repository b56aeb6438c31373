using GameLogic;

namespace A
{
    /// <summary>
    /// Raised when recruits or PvE or PvP energy change: I is the change, Z the amount after it,
    /// VA tells which one.
    /// </summary>
    public sealed class ResourceChangedEvent : ANF
    {
        private readonly GameProgressEventType _type;

        public ResourceChangedEvent(GameProgressEventType type, int amountDelta, int newAmount)
            : base(amountDelta, newAmount)
        {
            _type = type;
        }

        public override GameProgressEventType VA => _type;
    }
}
