/*
 * Outcome codes for game operations, numbered 0 to 36 without gaps. Ok is the single success
 * value, and every other value names a refusal reason or a battle outcome.
 */
namespace GameLogic {
  public enum OperationResult {
    /// <summary>
    /// Ok is zero, so default(OperationResult) reads as Ok and an unset field does not look like a
    /// failure.
    /// </summary>
    Ok = 0,
    NotEnoughGems = 1,
    NotEnoughFood = 2,
    NotEnoughIron = 3,
    NotEnoughRecruits = 4,
    NotEnoughItems = 5,
    NotEnoughTeamCost = 6,
    EmptyDefense = 7,
    SlotTaken = 8,
    OtherConstructionOngoing = 9,
    AlreadyUpgrading = 10,
    NeedsStrongholdUpgrade = 11,
    AlreadyAtMaxLevel = 12,
    MaxBuildingsReached = 13,
    OutOfStorage = 14,
    OutOfIronStorage = 15,
    OutOfFoodStorage = 16,
    InvalidRelocateSlots = 17,
    BuildingInactive = 18,
    AlreadyConverting = 19,
    AdvancedBuildingAlreadyExists = 20,
    ConversionNotSupported = 21,
    NeedsBuildingUpgrade = 22,
    ForgeLevelTooLow = 23,
    InvalidForgeRecipeState = 24,
    InvalidForgeState = 25,
    TrainingCampLevelTooLow = 26,
    InvalidTrainingCampRecipeState = 27,
    InvalidTrainingCampState = 28,
    HeroCapReached = 29,
    ItemUnavailable = 30,
    NoOpTransaction = 31,
    /// <summary>
    /// BattleVictory and BattleDefeat both differ from Ok, so a check of result == Ok treats the
    /// two battle outcomes alike.
    /// </summary>
    BattleVictory = 32,
    BattleDefeat = 33,
    InvalidWatchtowerState = 34,
    BarracksLevelTooLow = 35,
    MaxTroopLevelReached = 36
  }
}
