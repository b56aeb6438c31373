using A;


/// <summary>
/// Status of the whole matching in progress.
/// </summary>
public enum GPGTurnBasedMatchStatus
{
    /// <summary>
    /// The match is still being set up with runners' criteria.
    /// </summary>
    AutoMatching,
    /// <summary>Ongoing game as part of the match. At least 2 participants are in the game.</summary>
    Active,
    /// <summary>Game completed.</summary>
    Complete,
    /// <summary>
    /// Has no summary, unlike the neighbouring members.
    /// </summary>
    Canceled,
    /// <summary>Match expired. No more action allowed.</summary>
    Expired,
    /// <summary>
    /// Declaration order sets the underlying values, so new members must be added at the end.
    /// </summary>
    Deleted
}
