/*
 * Interface extending EYV whose FV maps one BouncyCastle BigInteger to an array of them.
 */
namespace A
{
    public interface RYV : EYV
    {
        Org.BouncyCastle.Math.BigInteger[] FV(Org.BouncyCastle.Math.BigInteger value);
    }
}
