using GameLogic;

namespace A
{
    public sealed class EZF : GNF
    {
        /// <summary>
        /// Slot whose upgrade finished.
        /// </summary>
        public readonly string IA;

        /// <summary>
        /// Level the building reached.
        /// </summary>
        public readonly int EA;

        public EZF(string slot, int level)
        {
            IA = slot;
            EA = level;
        }

        public override GameProgressEventType VA
        {
            get { return GameProgressEventType.BuildingUpgradeFinished; }
        }
    }
}
