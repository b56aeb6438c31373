using System;
using GameLogic;
using GameLogicSupport;
using GameLogicSupport.Json;

namespace Client
{
    /// <summary>
    /// Raised when PvE energy changes, carrying the delta and the new energy.
    /// </summary>
    public sealed class PveEnergyChangedEvent : GameResourceChangedEventBase
    {
        public PveEnergyChangedEvent(int amountDelta, int newEnergy)
            : base(amountDelta, newEnergy)
        {
        }

        public override GameProgressEventType Type { get { return GameProgressEventType.PveEnergyChanged; } }
    }
}
