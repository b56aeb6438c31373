/*
 * Single-method contract whose FS returns a string.
 */
namespace A {
  public interface LI {
    string FS();
  }
}
