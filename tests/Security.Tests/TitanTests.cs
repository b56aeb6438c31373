using System.Collections.Generic;
using A;
using Xunit;

namespace Security.Tests
{
    // GRI is an alliance titan: hits add up in its damage and the player's total, and TopPlayers
    // keeps the three best totals, each player once.
    public class TitanTests
    {
        [Fact]
        public void DamageAddsUpAndTopPlayersStayRanked()
        {
            var titan = new GRI("t1", "titan_fire", 3, 2, 0, 1000, 0, 0L, new List<YRI> { new YRI("a", 300), new YRI("b", 200), new YRI("c", 100) }, 0, false);

            titan.SA(150, "me");
            titan.SA(100, "me");
            Assert.Equal(250, titan.DamageReceived);
            Assert.Equal(250, titan.PlayerDamage);
            Assert.Equal(750, titan.YA);
            Assert.Equal(new[] { "a", "me", "b" }, titan.TopPlayers.ConvertAll(p => p.PlayerId).ToArray());
            Assert.Equal(250, titan.TopPlayers[1].Damage);

            titan.SA(50, "me");
            Assert.Equal(new[] { "me", "a", "b" }, titan.TopPlayers.ConvertAll(p => p.PlayerId).ToArray());
            Assert.Equal(300, titan.TopPlayers[0].Damage);

            titan.SA(2000, "me");
            Assert.Equal(0, titan.YA);
        }
    }
}
