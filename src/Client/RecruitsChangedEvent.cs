/*
 * Progress event that carries the change and the new total of recruits, tagged RecruitsChanged.
 */
using GameLogic;
using GameLogicSupport;
using GameLogicSupport.Json;

namespace A
{
    public sealed class RecruitsChangedEvent : ANF
    {
        public RecruitsChangedEvent(int amountDelta, int newValue)
            : base(amountDelta, newValue)
        {
        }

        public override GameProgressEventType VA { get { return GameProgressEventType.RecruitsChanged; } }
    }
}
