using GameLogic;

namespace A
{
    public sealed class UNF : ANF
    {
        public override GameProgressEventType VA
        {
            get { return GameProgressEventType.IronChanged; }
        }

        /// <summary>
        /// Progress event that fires on IronChanged.
        /// </summary>
        public UNF(int amountDelta, int newAmount)
            : base(amountDelta, newAmount)
        {
        }
    }
}
