/*
 * Checks that ZUF's unordered hash gives the same result whichever order values are added in,
 * while its ordered hash does not, and that its string, bool and float conversions tell apart the
 * inputs shown.
 */
using A;
using Xunit;

namespace Security.Tests
{
    // ZUF hashes a state for comparing a replayed battle with its record: an ordered hash depends
    // on the order of its values, an unordered one does not.
    public class StateHashTests
    {
        /// <summary>
        /// Adds each key with a value that alternates by index, so "abc" gets 0 and "de" gets 1.
        /// </summary>
        private static uint Hash(bool ordered, params string[] keys)
        {
            ZUF hash = new ZUF(ordered);
            for (int i = 0; i < keys.Length; i++)
            {
                hash.TA(keys[i], (uint) i % 2);
            }
            return hash.QA();
        }

        [Fact]
        public void OrderMattersOnlyForTheOrderedHash()
        {
            ZUF a = new ZUF(false);
            a.UA(ZUF.LA("mana"));
            a.UA(ZUF.OA(true));
            ZUF b = new ZUF(false);
            b.UA(ZUF.OA(true));
            b.UA(ZUF.LA("mana"));
            Assert.Equal(a.QA(), b.QA());

            ZUF c = new ZUF(true);
            c.UA(ZUF.LA("mana"));
            c.UA(ZUF.OA(true));
            ZUF d = new ZUF(true);
            d.UA(ZUF.OA(true));
            d.UA(ZUF.LA("mana"));
            Assert.NotEqual(c.QA(), d.QA());
        }

        [Fact]
        public void ValuesAndStringsOfOddLengthChangeTheHash()
        {
            // Two separate instances fed the same keys agree.
            Assert.Equal(Hash(true, "abc", "de"), Hash(true, "abc", "de"));
            Assert.NotEqual(ZUF.LA("abc"), ZUF.LA("abd"));
            Assert.NotEqual(ZUF.LA("ab"), ZUF.LA("abc"));
            Assert.NotEqual(ZUF.OA(true), ZUF.OA(false));
            // 0x3F800000 is the IEEE 754 single-precision bit pattern of 1.0, so XA returns the
            // float's raw bits rather than a converted integer.
            Assert.Equal(0x3F800000u, ZUF.XA(1f));
        }
    }
}
