using System.Collections.Generic;
using A;
using GameLogic.Battle;
using GameLogic.Missions;
using Xunit;

namespace Security.Tests
{
    // A mission counts the mission events its goal names; it is done once the count reaches the
    // goal amount, and the count shown stops there.
    public class MissionTests
    {
        private static Mission NewMission(MissionGoal goal, int amount, string subject = null)
        {
            var mission = new Mission();
            mission.Initialize(new HNF(), "track_1", new MissionDefinition { Id = "m1", Goal = goal, GoalAmount = amount, GoalSubject = subject });
            return mission;
        }

        [Fact]
        public void MissionCompletesWhenItsBattlesAreWon()
        {
            var mission = NewMission(MissionGoal.WinPveBattles, 2);
            var noKills = new Dictionary<ElementType, int>();

            mission.Update(new MII(true, 0, noKills));
            mission.Update(new MII(false, 0, noKills));
            mission.Update(new AJI(true, noKills));
            Assert.False(mission.IA);
            Assert.Equal(1, mission.AA);

            mission.Update(new CJI(true, 0, noKills));
            mission.Update(new MII(true, 0, noKills));
            Assert.True(mission.IA);
            Assert.Equal(2, mission.AA);
            Assert.Equal("track_1", mission.TrackId);
        }

        [Fact]
        public void LossSetsOnlyAConsecutiveWinsGoalBack()
        {
            var streak = NewMission(MissionGoal.WinConsecutivePvpBattles, 3);
            var wins = NewMission(MissionGoal.WinPvpBattles, 3);
            var noKills = new Dictionary<ElementType, int>();

            foreach (var victory in new[] { true, true, false, true })
            {
                streak.Update(new AJI(victory, noKills));
                wins.Update(new AJI(victory, noKills));
            }

            Assert.Equal(1, streak.AA);
            Assert.True(wins.IA);
        }

        [Fact]
        public void KillGoalsCountTheirElementOrEveryElementForAll()
        {
            var red = NewMission(MissionGoal.KillPveEnemies, 10, "Red");
            var all = NewMission(MissionGoal.KillPveEnemies, 10, "All");
            var kills = new Dictionary<ElementType, int> { { ElementType.Red, 3 }, { ElementType.Blue, 4 } };

            red.Update(new MII(true, 0, kills));
            all.Update(new MII(true, 0, kills));
            // PvP kills are not PvE kills.
            red.Update(new AJI(true, kills));

            Assert.Equal(3, red.AA);
            Assert.Equal(7, all.AA);
        }

        [Fact]
        public void ResourceGoalsCountGainsOrSpendingOfTheirResource()
        {
            var gather = NewMission(MissionGoal.AccumulateResource, 100, "Food");
            var spend = NewMission(MissionGoal.SpendResource, 100, "Food");

            foreach (var change in new[] { new ResourceMissionEvent(GameLogic.ResourceType.Food, 40), new ResourceMissionEvent(GameLogic.ResourceType.Food, -30), new ResourceMissionEvent(GameLogic.ResourceType.Iron, -50) })
            {
                gather.Update(change);
                spend.Update(change);
            }

            Assert.Equal(40, gather.AA);
            Assert.Equal(30, spend.AA);
        }
    }
}
