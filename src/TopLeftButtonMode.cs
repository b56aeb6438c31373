/// <summary>
/// NONE is zero, so a field left unassigned means no mode.
/// </summary>
public enum TopLeftButtonMode
{
  NONE,
  INTRO_BAGSTATS,
  INTROBOOSTERS
}
