/*
 * An empty interface HB that declares no members at all.
 */
namespace A {
  public interface HB {
  }
}
