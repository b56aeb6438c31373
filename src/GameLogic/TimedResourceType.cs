/*
 * Unlike ResourceType, PveEnergy is 0 here rather than 5, so a numeric cast between the two enums
 * mismatches.
 */
namespace GameLogic {
  public enum TimedResourceType {
    PveEnergy = 0,
    PvpEnergy = 1,
    AllianceEnergy = 2,
    VideoAds = 3,
    WantedMissionsSkips = 4
  }
}
