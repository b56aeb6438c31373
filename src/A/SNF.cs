using GameLogic;

namespace A
{
    public sealed class SNF : ANF
    {
        public override GameProgressEventType VA
        {
            get { return GameProgressEventType.GemsChanged; }
        }

        /// <summary>
        /// Progress event that fires on GemsChanged: I is the change, Z the gem count after it.
        /// </summary>
        public SNF(int amountDelta, int newAmount)
            : base(amountDelta, newAmount)
        {
        }
    }
}
