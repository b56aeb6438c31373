/*
 * Exposes a string VF, a CY from PF, and ZF taking a flag and an HY. The remaining methods work on
 * single bytes or byte arrays with int offsets, and EI returns a byte array.
 */
namespace A {
  public interface OO {
    string VF {
      get;
    }

    CY PF();

    void ZF(bool p0, HY p1);

    int BF();

    void MF(byte p0);

    void KI(byte[] p0, int p1, int p2);

    int AI(byte p0, byte[] p1, int p2);

    int FI(byte[] p0, int p1, int p2, byte[] p3, int p4);

    int II(byte[] p0, int p1);

    byte[] EI();

    int CI(int p0);

    int RI(int p0);

    void JI();
  }
}
