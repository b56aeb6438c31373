/*
 * Values are spaced, and default(AllianceRank) is 0, which is Leader, not None.
 */
namespace GameLogic.Alliance {
  public enum AllianceRank {
    Leader = 0,
    Coleader = 2,
    Elder = 6,
    Member = 10,
    None = 50
  }
}
