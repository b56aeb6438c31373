/*
 * Drives a Mission directly with mission event objects, with no server or screens. NewMission
 * binds each mission to an empty game state and a definition holding a goal, an amount and an
 * optional subject. Each test feeds the same events to missions with different goals through
 * Update, then compares AA and IA.
 */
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
        /// <summary>
        /// All missions share id m1 and track track_1; the subject stays null unless a kill or
        /// resource goal needs an element or a resource name.
        /// </summary>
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

            // Of these three events only the first moves AA for this goal: an MII event with false
            // as its first argument adds nothing, and neither does an AJI event.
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

            // The streak goes 1, 2, back to 0 on the loss, then 1; the plain wins count goes 1, 2,
            // 2, 3 and reaches its goal of 3.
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
            var anyRed = NewMission(MissionGoal.KillEnemies, 10, "Red");
            var kills = new Dictionary<ElementType, int> { { ElementType.Red, 3 }, { ElementType.Blue, 4 } };

            // With 3 red and 4 blue kills per battle, red PvE takes only the MII event's 3. The
            // titan does not count toward either PvE goal, so All also takes only that event, 3 +
            // 4 = 7. Red of any kind takes 3 from MII, 3 from AJI and 1 from the titan, 7.
            foreach (object battle in new object[] { new MII(true, 0, kills), new AJI(true, kills), new TitanDefeatedMissionEvent(ElementType.Red) })
            {
                red.Update(battle);
                all.Update(battle);
                anyRed.Update(battle);
            }

            // PvP kills are not PvE kills; a defeated titan is one kill of its element.
            Assert.Equal(3, red.AA);
            Assert.Equal(7, all.AA);
            Assert.Equal(7, anyRed.AA);
        }

        [Fact]
        public void ResourceGoalsCountGainsOrSpendingOfTheirResource()
        {
            var gather = NewMission(MissionGoal.AccumulateResource, 100, "Food");
            var spend = NewMission(MissionGoal.SpendResource, 100, "Food");
            var collect = NewMission(MissionGoal.CollectResource, 100, "Food");

            // Gathering adds the food gains 40 + 25 = 65 and skips the losses. Spending takes only
            // the food loss of 30; the iron change counts toward neither. Collecting counts the 25
            // flagged true.
            foreach (var change in new[] { new ResourceMissionEvent(GameLogic.ResourceType.Food, 40), new ResourceMissionEvent(GameLogic.ResourceType.Food, -30), new ResourceMissionEvent(GameLogic.ResourceType.Iron, -50), new ResourceMissionEvent(GameLogic.ResourceType.Food, 25, true) })
            {
                gather.Update(change);
                spend.Update(change);
                collect.Update(change);
            }

            // Only food collected from a building counts as collected.
            Assert.Equal(65, gather.AA);
            Assert.Equal(30, spend.AA);
            Assert.Equal(25, collect.AA);
        }
    }
}
