/*
 * Operation kinds numbered 0 to 59 without gaps. They are grouped by area: shop and resources,
 * profile and tutorials, battles, teams, heroes and troops, buildings, forge, training camp,
 * missions, mail, blocking, video ads, quest lines and alliance chat.
 */
namespace GameLogic {
  public enum OperationType {
    /// <summary>
    /// Donate is zero, so default(OperationType) is Donate rather than a neutral value.
    /// </summary>
    Donate = 0,
    BuyResource = 1,
    UseRefillItem = 2,
    PurchaseProduct = 3,
    PlayFreeLottery = 4,
    ResetPromoTimer = 5,
    StartLimitedOffer = 6,
    MarkRotatingProductsAsSeen = 7,
    UpdateProfileName = 8,
    UpdateProfileAvatar = 9,
    UpdateActiveTutorialStep = 10,
    StartTutorialFlow = 11,
    StartProvinceStory = 12,
    CompleteSimpleTutorial = 13,
    StartPveBattle = 14,
    StartTitanBattle = 15,
    RematchPvpRaid = 16,
    RequestOpponent = 17,
    StartPvpBattle = 18,
    FinishBattle = 19,
    StartQuestBattle = 20,
    UpdateTeams = 21,
    LevelUpHero = 22,
    AscendHero = 23,
    LevelUpTroop = 24,
    ChangeHeroFavoriteStatus = 25,
    CreateBuilding = 26,
    UpgradeBuilding = 27,
    SkipBuildingTimer = 28,
    CollectResources = 29,
    RelocateBuilding = 30,
    ConvertToAdvancedBuilding = 31,
    ConvertFromAdvancedBuilding = 32,
    /// <summary>
    /// Forge entries 33 to 38 and training camp entries 39 to 44 follow the same order: start
    /// research, finish research, start, change amount, skip timer, cancel.
    /// </summary>
    StartForgeResearch = 33,
    FinishForgeResearch = 34,
    StartForgeCrafting = 35,
    ChangeForgeCraftingAmount = 36,
    SkipForgeTimer = 37,
    CancelForgeActivity = 38,
    StartTrainingCampResearch = 39,
    FinishTrainingCampResearch = 40,
    StartTrainingCampTraining = 41,
    ChangeTrainingCampTrainingAmount = 42,
    SkipTrainingCampTimer = 43,
    CancelTrainingCampActivity = 44,
    CollectWatchtowerResources = 45,
    CollectMissionRewards = 46,
    CollectWantedMissionRewards = 47,
    SkipWantedMissionCooldown = 48,
    ApplyPendingOperations = 49,
    /// <summary>
    /// ReadMail, ApplyMail and DeleteMail share their names with the GameLogic.Inbox types that
    /// HFI's FA, IA and JA accept.
    /// </summary>
    ReadMail = 50,
    ApplyMail = 51,
    DeleteMail = 52,
    BlockPlayer = 53,
    UnblockPlayer = 54,
    ViewVideoAd = 55,
    StartQuestLine = 56,
    ConcludeQuestLine = 57,
    RemoveOldQuestLines = 58,
    AllianceChatSeen = 59
  }
}
