/*
 * Progress event that carries the change and the new total of PvP energy, raised by
 * TimedResourceState for the PvpEnergy type.
 */
using GameLogic;
using GameLogicSupport;
using GameLogicSupport.Json;

namespace A
{
    public sealed class PvpEnergyChangedEvent : ANF
    {
        public PvpEnergyChangedEvent(int amountDelta, int newEnergy)
            : base(amountDelta, newEnergy)
        {
        }

        public override GameProgressEventType VA { get { return GameProgressEventType.PvpEnergyChanged; } }
    }
}
