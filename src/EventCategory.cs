/// <summary>
/// Analytics event categories.
/// </summary>
public enum EventCategory
{
  Ads,
  Gameplay,
  Shop,
  GlobalTournaments,
  FriendlyTournaments,
  Facebook
}
