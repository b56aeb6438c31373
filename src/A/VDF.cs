/*
 * Alliance energy change event; its two arguments are stored as the base's amount change and new
 * amount.
 */
using GameLogic;

namespace A
{
    public sealed class VDF : ANF
    {
        public override GameProgressEventType VA
        {
            get { return GameProgressEventType.AllianceEnergyChanged; }
        }

        public VDF(int parameterValue, int bonusTime)
            : base(parameterValue, bonusTime)
        {
        }
    }
}
