/*
 * AA and FA take a byte array, two ints and a Stream, and IA takes a string and a Stream; all
 * three return an int.
 */
using System.IO;

namespace A {
  public interface KEA {
    int AA(byte[] p0, int p1, int p2, Stream p3);

    int FA(byte[] p0, int p1, int p2, Stream p3);

    int IA(string p0, Stream p1);
  }
}
