/*
 * Progress event that carries the change and the new total of PvE energy, raised by
 * TimedResourceState for the PveEnergy type.
 */
using System;
using GameLogic;
using GameLogicSupport;
using GameLogicSupport.Json;

namespace A
{
    public sealed class PveEnergyChangedEvent : ANF
    {
        public PveEnergyChangedEvent(int amountDelta, int newEnergy)
            : base(amountDelta, newEnergy)
        {
        }

        public override GameProgressEventType VA { get { return GameProgressEventType.PveEnergyChanged; } }
    }
}
