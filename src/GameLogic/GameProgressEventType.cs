/*
 * Kinds of game progress notifications, numbered 0 to 36 without gaps. They cover resource
 * changes, building, forge and training progress, heroes and troops, missions, battles, purchases
 * and subscriptions.
 */
namespace GameLogic {
  public enum GameProgressEventType {
    XpChanged = 0,
    /// <summary>
    /// GemsChanged through PvpEnergyChanged share the numbers 1 to 6 with ResourceType.Gems through
    /// PvpEnergy. XpChanged is 0 against ResourceType.Xp at 10, and TrophiesChanged is 32 against
    /// Trophies at 7, so a numeric cast lines up only in that middle range.
    /// </summary>
    GemsChanged = 1,
    FoodChanged = 2,
    IronChanged = 3,
    RecruitsChanged = 4,
    PveEnergyChanged = 5,
    PvpEnergyChanged = 6,
    BuildingUpgradeStarted = 7,
    BuildingUpgradeFinished = 8,
    BuildingConversionStarted = 9,
    BuildingConversionFinished = 10,
    ItemCountChanged = 11,
    ForgeRecipeResearched = 12,
    ForgeCraftingFinished = 13,
    TrainingCampRecipeResearched = 14,
    TrainingFinished = 15,
    HeroAdded = 16,
    HeroRemoved = 17,
    BuildingUpdated = 18,
    LevelUp = 19,
    ShopPackageReceived = 20,
    TroopAdded = 21,
    TroopRemoved = 22,
    TroopTrainingFinished = 23,
    MissionsUpdated = 24,
    WantedMissionRewardsReceived = 25,
    GemProductReceived = 26,
    LevelCompleted = 27,
    BattleFinished = 28,
    TutorialFlowCompleted = 29,
    ProductPurchased = 30,
    AllianceEnergyChanged = 31,
    TrophiesChanged = 32,
    VideoAdsChanged = 33,
    VideoAdsRewardsReceived = 34,
    SubscriptionActivated = 35,
    MonthlyOfferActivated = 36
  }
}
