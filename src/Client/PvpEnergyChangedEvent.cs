using GameLogic;
using GameLogic.Config;
using GameLogicSupport;
using GameLogicSupport.Json;

namespace Client
{
    /// <summary>
    /// Raised when PvP energy changes, carrying the delta and the new energy.
    /// </summary>
    public sealed class PvpEnergyChangedEvent : GameResourceChangedEventBase
    {
        public PvpEnergyChangedEvent(int amountDelta, int newEnergy)
            : base(amountDelta, newEnergy)
        {
        }

        public override GameProgressEventType Type { get { return GameProgressEventType.PvpEnergyChanged; } }
    }
}
