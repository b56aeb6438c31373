using GameLogic;
using GameLogicSupport;
using GameLogicSupport.Json;

namespace Client
{
    /// <summary>
    /// Raised when the recruit count changes, carrying the delta and the new value.
    /// </summary>
    public sealed class RecruitsChangedEvent : GameResourceChangedEventBase
    {
        public RecruitsChangedEvent(int amountDelta, int newValue)
            : base(amountDelta, newValue)
        {
        }

        public override GameProgressEventType Type { get { return GameProgressEventType.RecruitsChanged; } }
    }
}
