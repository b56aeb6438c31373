/*
 * Kinds of pending operations, numbered 0 to 8, with IncomingMail at zero and so the default.
 */
namespace GameLogic {
  public enum PendingOperationType {
    IncomingMail = 0,
    FacebookReward = 1,
    TitanResult = 2,
    ShowPopup = 3,
    ApplyCost = 4,
    MarkAsReturningUser = 5,
    ApplyPvpBattleResult = 6,
    AllianceLeft = 7,
    QuestTimed = 8
  }
}
