/*
 * AA takes an HB and a BouncyCastle BigInteger and returns an HB.
 */
using Org.BouncyCastle.Math;

namespace A {
  public interface NFA {
    HB AA(HB p0, BigInteger p1);
  }
}
