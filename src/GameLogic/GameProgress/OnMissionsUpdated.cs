/*
 * Progress event with no data, tagged as MissionsUpdated.
 */
using GameLogic;

namespace A
{
    public sealed class MissionsUpdatedEvent : GNF
    {
        public override GameProgressEventType VA
        {
            get { return GameProgressEventType.MissionsUpdated; }
        }
    }
}
