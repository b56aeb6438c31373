/*
 * Event identifiers; None is zero, so default(EventId) means no event.
 */
namespace GameLogic {
  public enum EventId {
    None = 0,
    Easter2017 = 1,
    MonthlyHeroJune2017 = 2,
    MonthlyHeroJuly2017 = 3,
    MonthlyHeroAugust2017 = 4
  }
}
