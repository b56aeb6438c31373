/*
 * Two progress events, for gems and for iron. Each passes the change and the new amount to the
 * shared base and reports its own event type.
 */
using GameLogic;

namespace A
{
    public sealed class GemsChangedEvent : ANF
    {
        public GemsChangedEvent(int amountDelta, int newAmount)
            : base(amountDelta, newAmount)
        {
        }

        public override GameProgressEventType VA { get { return GameProgressEventType.GemsChanged; } }
    }

    public sealed class IronChangedEvent : ANF
    {
        public IronChangedEvent(int amountDelta, int newAmount)
            : base(amountDelta, newAmount)
        {
        }

        public override GameProgressEventType VA { get { return GameProgressEventType.IronChanged; } }
    }
}
