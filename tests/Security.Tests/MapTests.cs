using System.Collections.Generic;
using A;
using GameLogic.Map;
using Xunit;

namespace Security.Tests
{
    // The campaign map: its levels are named by province and index and numbered in map order, and
    // an item names the provinces whose battles can give it.
    public class MapTests
    {
        [Fact]
        public void LevelsAreNumberedInMapOrderAndItemsNameTheirProvinces()
        {
            // The shipped map: five levels in the first province, two in the second.
            HII map = GameServerTests.Config().Config.Logic.Map;

            Assert.Equal(7, map.Levels.Count);
            RII level = map.IA(new LevelId("province_2", 1));
            Assert.Same(map.Levels[6], level);
            Assert.Equal(6, level.Z);
            Assert.Equal(new LevelId("province_2", 1), level.I);
            Assert.Equal(new LevelId("province_2", 0), map.Levels[5].I);

            Assert.Equal(new List<int> { 1, 2 }, map.JA("item_cloth"));
            Assert.Null(map.JA("nothing"));
            Assert.Throws<CNF>(() => map.FA("west"));
        }

        [Fact]
        public void ALockedLevelStaysLockedUntilTheLevelBeforeIsWon()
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
        }
    }
}
