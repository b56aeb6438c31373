namespace Networking.Main
{
	/// <summary>
	/// Why the progress changed. Reasons up to POST_SYNC_PU need no more than a quiet refresh.
	/// </summary>
	public enum UpdateProgressReason
	{
		NotChanged,
		Default,
		FastForward,
		POST_SYNC_PU,
		StateConflict
	}
}
