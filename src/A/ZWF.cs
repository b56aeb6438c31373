/*
 * Single-method contract whose OMA takes and returns nothing.
 */
namespace A {
  public interface ZWF {
    void OMA();
  }
}
