/*
 * Two alliance join modes; Open is zero and so the default value.
 */
namespace GameLogic.Alliance {
  public enum AllianceType {
    Open = 0,
    InviteOnly = 1
  }
}
