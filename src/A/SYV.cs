/*
 * Interface whose VV takes an NNV point and a BouncyCastle BigInteger scalar and returns an NNV.
 */
namespace A
{
    public interface SYV
    {
        NNV VV(NNV point, Org.BouncyCastle.Math.BigInteger scalar);
    }
}
