/*
 * Event categories; Major is zero and so the default value.
 */
namespace GameLogic {
  public enum EventType {
    Major = 0,
    MonthlyHero = 1,
    Summon = 2
  }
}
