using System.Collections.Generic;
using A;
using GameLogic;
using GameLogic.Battle;
using Xunit;

namespace Security.Tests
{
    // PvpState keeps the last 20 PvP results: new defenses are handed out once, and a lost defense
    // can be revenged until it has been. A result the server sends sets the trophies and the loot.
    public class PvpTests
    {
        // A won attack and then a lost defense arrive as pending operations of the server, applied
        // by the game state: the trophies become the count each one carries, the loot is added,
        // and both join the history, the defense as a new one.
        [Fact]
        public void PvpResultsFromTheServerSetTheTrophiesAndTheLoot()
        {
            XNF config = GameServerTests.Config().Config.Logic;
            var game = new HNF(config, 1000L, UUF.FA(1));
            // The stronghold is built after a minute; then the watchtower.
            game.WI(1060L);
            game.EI(new CreateBuildingOperation { ConfigId = "watchtower", Slot = "watchtower" });
            int food = game.Food;
            var attack = new ApplyPvpBattleResultOperation("p1", 25, new PvpBattleResult(1000L, new ClientPlayerData("enemy", "enemy", "avatar", 3, 100, 50), 25, 30, 0, false, false));
            var defense = new ApplyPvpBattleResultOperation("p2", 13, new PvpBattleResult(1000L, new ClientPlayerData("other", "other", "avatar", 3, 100, 50), -12, 0, 0, true, false));
            Assert.Equal(OperationResult.Ok, game.EI(new ApplyPendingOperationsOperation { OperationIds = new List<string> { "p1", "p2" }, Operations = new List<PendingOperation> { attack, defense } }));
            Assert.Equal(13, game.Trophies);
            Assert.Equal(food + 30, game.Food);
            Assert.Equal(2, game.QF.KA().Count);
            Assert.Same(defense.Result, Assert.Single(game.QF.AA()).Value);
        }

        // A lost raid keeps its opponent, and the results screen's rematch makes it the raid
        // opponent again.
        [Fact]
        public void ALostRaidCanBeRematched()
        {
            var game = new HNF(GameServerTests.Config().Config.Logic, 1000L, UUF.FA(1));
            var opponent = new HBF();
            game.XF.RaidOpponent = opponent;
            Assert.Equal(OperationResult.Ok, game.EI(new ZVF { TeamId = 0 }));
            var lost = new MZF(null, false, 0, 0, 0, false, new Dictionary<ElementType, int>(), 1, 0, 100, opponent, 0);
            Assert.Equal(OperationResult.BattleDefeat, game.EI(new VVF { AA = lost }));
            Assert.Null(game.XF.RaidOpponent);
            Assert.Equal(OperationResult.Ok, game.EI(new PVF()));
            Assert.Same(opponent, game.XF.RaidOpponent);
        }

        private static PvpBattleResult Defense(string attacker, int trophies)
        {
            return new PvpBattleResult(1000, new ClientPlayerData(attacker, attacker, "avatar", 3, 100, 50), trophies, 0, 0, true, false);
        }

        [Fact]
        public void ResultAppliesToTheStateAndNewDefensesAreTakenOnce()
        {
            var pvp = new PvpState();
            pvp.Initialize(true);
            var lost = Defense("enemy", -10);
            pvp.FA(lost);
            pvp.FA(new PvpBattleResult(2000, new ClientPlayerData("other", "other", "avatar", 1, 10, 5), 12, 30, 40, false, false));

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
            var revenge = new PvpBattleResult(1, new ClientPlayerData("b", "b", "x", 1, 1, 1), -5, 0, 0, true, true);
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
