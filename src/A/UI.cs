/*
 * Extends XI with BY, which returns an XI.
 */
namespace A {
  public interface UI: XI {
    XI BY();
  }
}
