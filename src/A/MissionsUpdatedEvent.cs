using GameLogic;

namespace A
{
    /// <summary>
    /// Raised when a mission is completed or a wanted mission changes state.
    /// </summary>
    public sealed class MissionsUpdatedEvent : GNF
    {
        public override GameProgressEventType VA => GameProgressEventType.MissionsUpdated;
    }
}
