using GameLogic;

namespace A
{
    public sealed class ENF : ANF
    {
        public override GameProgressEventType VA
        {
            get { return GameProgressEventType.FoodChanged; }
        }

        /// <summary>
        /// Progress event that fires on FoodChanged.
        /// </summary>
        public ENF(int parameterValue, int bonusTime)
            : base(parameterValue, bonusTime)
        {
        }
    }
}
