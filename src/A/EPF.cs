using GameLogic;

namespace A
{
    public sealed class EPF : ANF
    {
        public override GameProgressEventType VA
        {
            get { return GameProgressEventType.TrophiesChanged; }
        }

        /// <summary>
        /// Progress event that fires on TrophiesChanged.
        /// </summary>
        public EPF(int amountDelta, int newAmount)
            : base(amountDelta, newAmount)
        {
        }
    }
}
