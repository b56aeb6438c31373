/*
 * Z takes a BinaryWriter and KA a BinaryReader, so an implementation pairs writing its state with
 * reading it back.
 */
using System.IO;

namespace A {
  public interface RUF {
    void Z(BinaryWriter p0);

    void KA(BinaryReader p0);
  }
}
