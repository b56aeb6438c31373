/*
 * Extends VAO with ZO, mapping one BouncyCastle BigInteger to an array of them.
 */
using Org.BouncyCastle.Math;

namespace A
{
    public interface DAO
        : VAO
    {
        BigInteger[] ZO(BigInteger I);
    }
}
