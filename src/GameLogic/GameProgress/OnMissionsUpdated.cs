namespace GameLogic.GameProgress
{
    /// <summary>
    /// Progress event with no data; it only signals that missions changed.
    /// </summary>
    public sealed class OnMissionsUpdated : OnProgress
    {
        public override GameProgressEventType EventType
        {
            get { return GameProgressEventType.MissionsUpdated; }
        }
    }
}
