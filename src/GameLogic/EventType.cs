namespace GameLogic {
  public enum EventType {
    Major = 0,
    MonthlyHero = 1
  }
}
