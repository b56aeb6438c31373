using A;
using GameLogic;
using GameLogic.Tutorials;
using Xunit;

namespace Security.Tests
{
    // TutorialsState runs one tutorial flow at a time: it starts it, keeps its checkpoints and ends
    // it once, raising one completion event.
    public class TutorialTests
    {
        private static TutorialsState NewTutorials(HNF state)
        {
            var tutorials = new TutorialsState();
            tutorials.Initialize(state, true);
            return tutorials;
        }

        [Fact]
        public void FlowAdvancesStepByStepAndCompletesOnce()
        {
            var state = new HNF();
            var tutorials = NewTutorials(state);
            Assert.True(tutorials.FA(TutorialType.Troops));

            tutorials.SA(new StartTutorialFlowOperation { Tutorial = TutorialType.Troops, FirstStepId = "troops_1" });
            Assert.Equal(TutorialType.Troops, tutorials.CurrentTutorialType);
            Assert.Equal("troops_1", tutorials.CurrentTutorialStep);
            Assert.False(tutorials.FA(TutorialType.Troops));
            Assert.True(tutorials.JA(GameLogicModifier.FreeTroopSummon));

            tutorials.UA(new UpdateActiveTutorialStepOperation { CompletedStepId = "troops_1", NextStepId = "troops_2", Checkpoint = true });
            Assert.Equal("troops_2", tutorials.CurrentTutorialStep);
            tutorials.UA(new UpdateActiveTutorialStepOperation { CompletedStepId = "troops_2", NextStepId = "troops_3" });
            Assert.Equal("troops_2", tutorials.CurrentTutorialStep);

            tutorials.UA(new UpdateActiveTutorialStepOperation { CompletedStepId = "troops_3", NextStepId = "" });
            Assert.Equal(TutorialType.None, tutorials.CurrentTutorialType);
            Assert.True(tutorials.IA(TutorialType.Troops));
            Assert.False(tutorials.JA(GameLogicModifier.FreeTroopSummon));
            var events = state.OI();
            Assert.Single(events);
            Assert.Equal(GameProgressEventType.TutorialFlowCompleted, events[0].VA);

            // Starting a finished flow again changes nothing and raises nothing.
            tutorials.SA(new StartTutorialFlowOperation { Tutorial = TutorialType.Troops, FirstStepId = "troops_1" });
            Assert.Equal(TutorialType.None, tutorials.CurrentTutorialType);
            tutorials.UA(new UpdateActiveTutorialStepOperation { NextStepId = "" });
            Assert.Empty(state.OI());
        }

        [Fact]
        public void ProvinceStoryEndsByRecordingItsProvince()
        {
            var tutorials = NewTutorials(new HNF());
            Assert.True(tutorials.CA("province_2"));

            tutorials.TA(new StartProvinceStoryOperation { ProvinceId = "province_2", FirstStepId = "story_1" });
            Assert.Equal(TutorialType.ProvinceStory, tutorials.CurrentTutorialType);
            Assert.Equal("province_2", tutorials.EA);
            Assert.False(tutorials.CA("province_3"));

            tutorials.UA(new UpdateActiveTutorialStepOperation { NextStepId = null });
            Assert.Equal(string.Empty, tutorials.EA);
            Assert.False(tutorials.CA("province_2"));
            Assert.True(tutorials.CA("province_3"));
        }

        [Fact]
        public void SimpleTutorialsAreRememberedOneByOne()
        {
            var tutorials = NewTutorials(new HNF());
            tutorials.OA(new CompleteSimpleTutorialOperation { Tutorial = SimpleTutorialType.FirstTitanInfo });
            Assert.True(tutorials.IA(SimpleTutorialType.FirstTitanInfo));
            Assert.False(tutorials.IA(SimpleTutorialType.FirstOutpost));
        }
    }
}
