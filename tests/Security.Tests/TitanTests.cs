/*
 * Two checks on alliance titans. The first drives TitanBattle.SA with one player's hits against a
 * board already holding three others, and checks the titan's total damage, the player's own total,
 * the health left in YA and the ranking. The second feeds StatisticsState two battle results and
 * then a batch of pending titan results, and reads back the profile's titan records.
 */
using System.Collections.Generic;
using A;
using Xunit;

namespace Security.Tests
{
    // TitanBattle is an alliance titan: hits add up in its damage and the player's total, and TopPlayers
    // keeps the three best totals, each player once.
    public class TitanTests
    {
        [Fact]
        public void DamageAddsUpAndTopPlayersStayRanked()
        {
            // A titan of 1000 health with nothing taken yet, and a board of three: a at 300, b at
            // 200, c at 100.
            var titan = new TitanBattle("t1", "titan_fire", 3, 2, 0, 1000, 0, 0L, new List<PlayerDamageEntry> { new PlayerDamageEntry("a", 300), new PlayerDamageEntry("b", 200), new PlayerDamageEntry("c", 100) }, 0, false);

            // Two hits from the same player, 150 and 100, add up to 250 on both the titan and the
            // player's own total.
            titan.SA(150, "me");
            titan.SA(100, "me");
            Assert.Equal(250, titan.DamageReceived);
            Assert.Equal(250, titan.PlayerDamage);
            // YA is the health left: 1000 - 250 = 750.
            Assert.Equal(750, titan.YA);
            // At 250, "me" ranks between a (300) and b (200), and c (100) drops off, since only
            // three are kept.
            Assert.Equal(new[] { "a", "me", "b" }, titan.TopPlayers.ConvertAll(p => p.PlayerId).ToArray());
            Assert.Equal(250, titan.TopPlayers[1].Damage);

            // Another 50 brings "me" to 300, level with a, and "me" is then ranked ahead of a.
            titan.SA(50, "me");
            Assert.Equal(new[] { "me", "a", "b" }, titan.TopPlayers.ConvertAll(p => p.PlayerId).ToArray());
            Assert.Equal(300, titan.TopPlayers[0].Damage);

            // The 2000-point hit overshoots what is left, and YA stops at 0 instead of going
            // negative.
            titan.SA(2000, "me");
            Assert.Equal(0, titan.YA);
        }

        [Fact]
        public void ProfileStatisticsCountDefeatedTitansAndTheBestBattles()
        {
            var statistics = new StatisticsState();
            var noKills = new Dictionary<GameLogic.Battle.ElementType, int>();
            var noEvents = new List<GNF>();

            statistics.Update(new VVF { AA = new KVF(null, false, noKills, false, 3, 0, 100, 4, "titan_1", 900) }, noEvents);
            statistics.Update(new VVF { AA = new KVF(null, true, noKills, false, 2, 50, 100, 2, "titan_1", 300) }, noEvents);
            // The lower 300 result coming after the 900 one leaves the record at 900, and the best
            // combo at 4.
            Assert.Equal(900, statistics.HighestTitanBattleDamage);
            Assert.Equal(4, statistics.HighestCombo);
            Assert.Equal(1, statistics.FinalStrikesAgainstTitan);

            // An escaped titan does not count; of the defeated ones the one with most health stays.
            statistics.Update(new ApplyPendingOperationsOperation(new List<PendingOperation>
            {
                new TitanResultOperation("1", "titan_big", 3, 9000, 100, new List<PlayerDamageEntry>(), 100, 1, 0),
                new TitanResultOperation("2", "titan_small", 1, 1000, 1000, new List<PlayerDamageEntry>(), 500, 50, 1),
                new TitanResultOperation("3", "titan_mid", 2, 5000, 5000, new List<PlayerDamageEntry>(), 500, 10, 1)
            }), noEvents);
            Assert.Equal(2, statistics.TitansDefeated);
            Assert.Equal("titan_mid", statistics.StrongestTitanDefeated.EnemyId);
            // The strongest titan kept carries its stars with it, 2 for titan_mid.
            Assert.Equal(2, statistics.StrongestTitanDefeated.Stars);
        }
    }
}
