/*
 * Z answers a boolean for an int, and KA returns the UEI for an int.
 */
namespace A {
  public interface TEI {
    bool Z(int p0);

    UEI KA(int p0);
  }
}
