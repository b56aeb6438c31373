/*
 * Z takes a byte array, and KA takes a long together with a byte array.
 */
namespace A {
  public interface PO {
    void Z(byte[] p0);

    void KA(long p0, byte[] p1);
  }
}
