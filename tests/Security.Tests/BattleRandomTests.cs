/*
 * Checks UUF by comparing draws. Two sources from one seed, a copy taken through RA after ten
 * draws, and one rebuilt through IA from the first's ToString must give the same next fifty
 * values, while seeds 1234 and 1235 differ. A second test bounds the ranged draws.
 */
using A;
using Xunit;

namespace Security.Tests
{
    // UUF is the battle's seeded random source: a battle replays only if a seed, a copy and a saved
    // state each give the same draws again.
    public class BattleRandomTests
    {
        [Fact]
        public void SameSeedCopyAndSavedStateDrawTheSameSequence()
        {
            UUF first = UUF.FA(1234);
            UUF second = UUF.FA(1234);
            for (int i = 0; i < 10; i++)
            {
                first.EA();
                second.EA();
            }
            UUF copy = first.RA();
            // ToString parses as a long, which IA turns back into a source at the same point.
            UUF restored = UUF.IA(long.Parse(first.ToString()));
            for (int i = 0; i < 50; i++)
            {
                int value = first.EA();
                Assert.Equal(value, second.EA());
                Assert.Equal(value, copy.EA());
                Assert.Equal(value, restored.EA());
            }
            Assert.NotEqual(UUF.FA(1234).EA(), UUF.FA(1235).EA());
        }

        [Fact]
        public void RangesStayInBoundsAndPercentChanceFollowsItsLimit()
        {
            UUF random = UUF.FA(7);
            bool sawMin = false, sawMax = false;
            for (int i = 0; i < 2000; i++)
            {
                // EA(3, 6) includes both ends: over 2000 draws, 3 and 6 must each appear.
                int value = random.EA(3, 6);
                Assert.InRange(value, 3, 6);
                sawMin |= value == 3;
                sawMax |= value == 6;
                // EA(5) stays within 0 to 4.
                Assert.InRange(random.EA(5), 0, 4);
                Assert.True(random.EA() >= 0);
                // CA never succeeds at 0 and always succeeds at 1000.
                Assert.False(random.CA(0));
                Assert.True(random.CA(1000));
            }
            Assert.True(sawMin && sawMax);
        }
    }
}
