/*
 * Declares an empty interface, so implementing it adds no members.
 */
namespace A {
  public interface GIA {
  }
}
