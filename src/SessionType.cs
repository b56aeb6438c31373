/// <summary>
/// An unassigned SessionType reads as pvp, since the first member is zero.
/// </summary>
public enum SessionType
{
  pvp,
  tournament,
  pvpFinished,
  QuickRace,
}
