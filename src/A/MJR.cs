/*
 * Extends UJR with VR, which maps one BouncyCastle BigInteger to an array of BigIntegers.
 */
using Org.BouncyCastle.Math;
namespace A {
    public interface MJR : UJR {
        BigInteger[] VR(BigInteger value);
    }
}
