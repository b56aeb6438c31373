/*
 * Z maps one HB to another HB; OFA exposes an instance through AA.
 */
namespace A {
  public interface UB {
    HB Z(HB p0);
  }
}
