using Assets.SimpleAndroidNotifications;

namespace A {
  /// <summary>
  /// The file is named ZNA but declares ZN; the KH array may be empty.
  /// </summary>
  public interface ZN {
    bool I(System.Uri p0, KH[] p1);
  }
}
