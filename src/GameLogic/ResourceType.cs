/*
 * Resource kinds numbered 1 to 11, with None at zero as the default value.
 */
namespace GameLogic {
  public enum ResourceType {
    None = 0,
    Gems = 1,
    Food = 2,
    Iron = 3,
    Recruits = 4,
    PveEnergy = 5,
    PvpEnergy = 6,
    Trophies = 7,
    BattleChests = 8,
    BattleResources = 9,
    Xp = 10,
    AllianceEnergy = 11
  }
}
