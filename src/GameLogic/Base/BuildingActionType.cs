/*
 * A building's current action; None is zero and so the default value.
 */
namespace GameLogic.Base {
  public enum BuildingActionType {
    None = 0,
    Upgrading = 1,
    Converting = 2
  }
}
