using GameLogic;

namespace A
{
    public sealed class CZF : GNF
    {
        /// <summary>
        /// Slot whose upgrade started.
        /// </summary>
        public readonly string IA;

        public CZF(string slot)
        {
            IA = slot;
        }

        public override GameProgressEventType VA
        {
            get { return GameProgressEventType.BuildingUpgradeStarted; }
        }
    }
}
