/// <summary>
/// Analytics event categories.
/// </summary>
public enum EventCategory
{
  Ads,
  FriendlyTournaments,
  Gameplay,
  Shop,
}
