/*
 * Extends OFA with IA, which maps one BouncyCastle BigInteger to an array of them.
 */
using Org.BouncyCastle.Math;

namespace A {
  public interface XFA: OFA {
    BigInteger[] IA(BigInteger p0);
  }
}
