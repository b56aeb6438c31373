using GameLogic;

namespace A
{
    /// <summary>
    /// Progress event raised when the gem balance changes, carrying both the delta and the
    /// resulting amount.
    /// </summary>
    public sealed class SNF : ANF
    {
        public SNF(int amountDelta, int newAmount)
            : base(amountDelta, newAmount)
        {
        }

        public override GameProgressEventType VA { get { return GameProgressEventType.GemsChanged; } }
    }

    /// <summary>
    /// Progress event raised when the iron amount changes, carrying both the delta and the
    /// resulting amount.
    /// </summary>
    public sealed class UNF : ANF
    {
        public UNF(int amountDelta, int newAmount)
            : base(amountDelta, newAmount)
        {
        }

        public override GameProgressEventType VA { get { return GameProgressEventType.IronChanged; } }
    }
}
