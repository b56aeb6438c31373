/*
 * Contract exposing a BouncyCastle BigInteger through RR and an int through AR.
 */
namespace A {
    public interface VOR {
        Org.BouncyCastle.Math.BigInteger RR { get; }
        int AR { get; }
    }
}
