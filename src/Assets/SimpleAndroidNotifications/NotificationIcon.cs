/*
 * Six icon choices numbered 0 to 5, with Bell as the default zero.
 */
namespace Assets.SimpleAndroidNotifications {
  public enum NotificationIcon {
    Bell = 0,
    Clock = 1,
    Event = 2,
    Heart = 3,
    Message = 4,
    Star = 5
  }
}
