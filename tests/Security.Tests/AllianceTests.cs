using A;
using GameLogic.Alliance;
using Xunit;

namespace Security.Tests
{
    // WPF holds the alliance rank rules the alliance service checks before promoting, demoting and
    // editing.
    public class AllianceTests
    {
        [Fact]
        public void RanksStepUpAndDownWithinTheLadder()
        {
            Assert.Equal(AllianceRank.Elder, WPF.Z(AllianceRank.Member));
            Assert.Equal(AllianceRank.Leader, WPF.Z(AllianceRank.Leader));
            Assert.Equal(AllianceRank.Coleader, WPF.AA(AllianceRank.Leader));
            Assert.Equal(AllianceRank.Member, WPF.AA(AllianceRank.Member));
        }

        [Fact]
        public void OnlyHigherRanksMayPromoteDemoteAndEdit()
        {
            Assert.True(WPF.KA(AllianceRank.Elder, AllianceRank.Member));
            Assert.False(WPF.KA(AllianceRank.Member, AllianceRank.Member));
            Assert.False(WPF.KA(AllianceRank.Coleader, AllianceRank.Leader));

            Assert.True(WPF.I(AllianceRank.Coleader, AllianceRank.Member));
            Assert.False(WPF.I(AllianceRank.Coleader, AllianceRank.Elder));
            Assert.True(WPF.I(AllianceRank.Leader, AllianceRank.Coleader));

            Assert.True(WPF.FA(AllianceRank.Coleader));
            Assert.False(WPF.FA(AllianceRank.Elder));
        }
    }
}
