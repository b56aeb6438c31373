/*
 * Food change event: holds the amount change and new amount and reports the FoodChanged type.
 */
using GameLogic;

namespace A
{
    public sealed class ENF : ANF
    {
        public override GameProgressEventType VA
        {
            get { return GameProgressEventType.FoodChanged; }
        }

        public ENF(int amountDelta, int newAmount)
            : base(amountDelta, newAmount)
        {
        }
    }
}
