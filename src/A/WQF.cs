/*
 * Generic single-method contract in which WA receives one value of type parameter A.
 */
namespace A {
  public interface WQF<A> {
    void WA(A p0);
  }
}
