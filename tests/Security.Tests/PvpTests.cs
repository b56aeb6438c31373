using A;
using Xunit;

namespace Security.Tests
{
    // PvpState keeps the last 20 PvP results: new defenses are handed out once, and a lost defense
    // can be revenged until it has been.
    public class PvpTests
    {
        private static DEI Defense(string attacker, int trophies)
        {
            return new DEI(1000, new VNF(attacker, attacker, "avatar", 3, 100, 50), trophies, 0, 0, true, false);
        }

        [Fact]
        public void ResultAppliesToTheStateAndNewDefensesAreTakenOnce()
        {
            var pvp = new PvpState();
            pvp.Initialize(true);
            var lost = Defense("enemy", -10);
            pvp.FA(lost);
            pvp.FA(new DEI(2000, new VNF("other", "other", "avatar", 1, 10, 5), 12, 30, 40, false, false));

            Assert.Equal(2, pvp.KA().Count);
            var defenses = pvp.AA();
            Assert.Single(defenses);
            Assert.Same(lost, defenses[0]);
            Assert.Empty(pvp.AA());

            Assert.Same(lost, pvp.JA("enemy"));
            lost.Revenged = true;
            Assert.Null(pvp.JA("enemy"));
        }

        [Fact]
        public void WonDefensesAndRevengesCannotBeRevenged()
        {
            var won = Defense("a", 5);
            var revenge = new DEI(1, new VNF("b", "b", "x", 1, 1, 1), -5, 0, 0, true, true);
            Assert.False(won.AA);
            Assert.False(revenge.AA);
            Assert.True(Defense("c", -5).AA);
        }

        [Fact]
        public void HistoryKeepsTheLastTwentyResults()
        {
            var pvp = new PvpState();
            pvp.Initialize(true);
            for (int i = 0; i < 25; i++)
            {
                pvp.FA(Defense("p" + i, -1));
            }
            Assert.Equal(20, pvp.KA().Count);
            Assert.Equal("p5", pvp.KA()[0].I.Id);
            Assert.Equal(20, pvp.AA().Count);
        }
    }
}
