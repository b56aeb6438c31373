/// <summary>
/// Turn-based participant result states with explicit values zero through five, kept even if
/// members are reordered.
/// </summary>
public enum GPGTurnBasedParticipantResultStatus
{
  Invited = 0,
  Declined = 1,
  Joined = 2,
  Left = 3,
  Finished = 4,
  Unresponsive = 5,
}
