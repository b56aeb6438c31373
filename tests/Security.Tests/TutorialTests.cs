using A;
using GameLogic;
using GameLogic.Tutorials;
using UnityEngine;
using Xunit;
using static Security.Tests.AllianceScreenTests;

namespace Security.Tests
{
    // The onboarding as a new player meets it; TutorialsState runs one tutorial flow at a time: it
    // starts it, keeps its checkpoints and ends it once, raising one completion event.
    public class TutorialTests
    {
        private static TutorialsState NewTutorials(HNF state)
        {
            var tutorials = new TutorialsState();
            tutorials.Initialize(state, true);
            return tutorials;
        }

        // A new player, registered with the game server stand-in from the start, meets the
        // onboarding's first step, a story dialog; the dialog's continue button moves the
        // onboarding on to its next step, which opens the Base screen. There the onboarding's
        // notifications step opens the notifications opt-in, whose accept button turns
        // notifications on and ends the onboarding.
        [Fact]
        public void TheOnboardingStoryContinuesToTheBaseAndTheNotificationsOptIn()
        {
            using (var server = new GameServer.Server(0, GameServerTests.Config(), false))
            {
                server.Start();
                try
                {
                    JRF.DA = false;
                    GameServerTests.Register(server);
                    UXA screens = Object.FindObjectOfType<UXA>();
                    AllianceTests.RunUntil(() => screens.ZHF is VWF);
                    ATF story = Field<ATF>(screens.ZHF, "IG");
                    // A tap within 0.3 seconds of the dialog showing is taken as meant for the one
                    // before.
                    for (int frame = 0; frame < 15; frame++)
                    {
                        HostLoop.RunFrame(1f / 30f);
                    }
                    Tap(Field<CGA>(story, "BNA"));
                    AllianceTests.RunUntil(() => screens.ZHF is UGA);
                    Assert.Equal("notifications_dialog", Object.FindObjectOfType<CTF>().PFJ.Id);
                    Field<ZHA>(Field<OGA>(screens.ZHF, "IG"), "FA").GetComponentInChildren<UnityEngine.UI.Button>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
                    AllianceTests.RunUntil(() => screens.ZHF is WNA);
                    Assert.True(JRF.DA);
                    Assert.Null(Object.FindObjectOfType<CTF>().PFJ);
                    Assert.True(Object.FindObjectOfType<ALA>().RXF.PA.IA(TutorialType.Onboarding));
                }
                finally
                {
                    AllianceTests.LogOut();
                }
            }
        }

        // The map's tutorial steps jump ahead to a step named by its id. A new player on the
        // onboarding's first step is jumped to a step the onboarding does not hold: the
        // onboarding runs to its end and the game goes on.
        [Fact]
        public void AJumpToAStepTheTutorialLacksEndsTheTutorial()
        {
            using (var server = new GameServer.Server(0, GameServerTests.Config(), false))
            {
                server.Start();
                try
                {
                    GameServerTests.Register(server);
                    UXA screens = Object.FindObjectOfType<UXA>();
                    AllianceTests.RunUntil(() => screens.ZHF is VWF);
                    CTF tutorial = Object.FindObjectOfType<CTF>();
                    Assert.Equal("dialog_1_1", tutorial.PFJ.Id);
                    var jump = System.Threading.Tasks.Task.Run(() => tutorial.CIJ("start_training_camp_tutorial"));
                    Assert.True(jump.Wait(System.TimeSpan.FromSeconds(10)), "the jump never ended");
                    Assert.Null(tutorial.PFJ);
                    Assert.True(Object.FindObjectOfType<ALA>().RXF.PA.IA(TutorialType.Onboarding));
                }
                finally
                {
                    AllianceTests.LogOut();
                }
            }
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
