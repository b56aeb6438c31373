using System.Collections.Generic;
using A;
using GameLogic.GameProgress;
using GameLogic.Map;
using Xunit;

namespace Security.Tests
{
    // The campaign map: its levels are named by province and index and numbered in map order, and
    // an item names the provinces whose battles give it more often.
    public class MapTests
    {
        [Fact]
        public void LevelsAreNumberedInMapOrderAndItemsNameTheirProvinces()
        {
            // The shipped map: five levels in the first province, two in the second.
            MapConfiguration map = GameServerTests.Config().Config.Logic.Map;

            Assert.Equal(7, map.Levels.Count);
            LevelConfiguration level = map.IA(new LevelId("province_2", 1));
            Assert.Same(map.Levels[6], level);
            Assert.Equal(6, level.Z);
            Assert.Equal(new LevelId("province_2", 1), level.I);
            Assert.Equal(new LevelId("province_2", 0), map.Levels[5].I);

            Assert.Equal(new List<int> { 1 }, map.JA("item_cloth"));
            Assert.Null(map.JA("nothing"));
            Assert.Throws<CNF>(() => map.FA("west"));
            // An item drops from its first province on (hero_tome from the second), 2.5 times as
            // often where it is boosted (item_cloth in the first).
            Assert.Equal(100, Assert.Single(map.FA("province_1").JA(1)).Weight);
            Assert.Equal(40, Assert.Single(map.FA("province_2").JA(1)).Weight);
            Assert.Empty(map.FA("province_1").EA(2));
            Assert.Equal("hero_tome", Assert.Single(map.FA("province_2").EA(2)).Id);
        }

        [Fact]
        public void ALockedLevelStaysLockedUntilTheLevelBeforeIsWonAndTheNextProvinceOpensAfterTheLast()
        {
            XNF config = GameServerTests.Config().Config.Logic;
            var game = new HNF(config, 1000L, UUF.FA(3));
            // Past the onboarding, which opens the first province's levels as it plays them.
            game.TutorialsState.OnboardingTutorialState.QA();
            var third = new LevelId("province_1", 2);

            // A battle on a locked level is refused; winning a level that is not the current one
            // unlocks nothing.
            Assert.False(game.BA.IA(third));
            Assert.Throws<CNF>(() => game.EI(new LVF { LevelId = third, TeamId = 0 }));
            game.QI(new LevelId("province_1", 1));
            Assert.False(game.BA.IA(new LevelId("province_1", 1)));

            game.QI(new LevelId("province_1", 0));
            Assert.True(game.BA.IA(new LevelId("province_1", 1)));
            Assert.False(game.BA.IA(third));

            // The map shows the provinces up to the current one; winning the last level opens the
            // next. Taking an outpost, the second province's first level, holds it.
            for (int i = 1; i < 4; i++)
            {
                game.QI(new LevelId("province_1", i));
            }
            Assert.True(game.BA.JA("province_1"));
            Assert.False(game.BA.JA("province_2"));
            game.QI(new LevelId("province_1", 4));
            Assert.True(game.BA.JA("province_2"));
            var outpost = new LevelId("province_2", 0);
            Assert.Equal(outpost, game.BA.CurrentLevelId);
            game.OI();
            game.RI(outpost);
            Assert.True(game.BA.EA(outpost));
            Assert.Equal(1, game.BA.CA);
            Assert.Contains(game.OI(), e => e is OnLevelCompleted completed && completed.LevelId == outpost);
        }
    }
}
