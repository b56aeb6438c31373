using System;
using System.Collections.Generic;
using GameLogic;
using GameLogic.Tutorials;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// Every tutorial flow's state plus the current tutorial and step. Only one tutorial is current
    /// at a time, and only that one sees operations and grants modifiers.
    /// </summary>
    public sealed class TutorialsState : KHI
    {
        [Json] public MainTutorialFlow OnboardingTutorialState;
        [Json] public ForgeTutorialFlow ForgeTutorialState;
        [Json] public TrainingCampTutorialFlow TrainingTutorialState;
        [Json] public BattleItemsTutorialFlow BattleItemsTutorialState;
        [Json] public TroopsTutorialFlow TroopsTutorialState;
        [Json] public ProvinceStoryFlow ProvinceStoryState;

        [Json] public HashSet<SimpleTutorialType> CompletedSimpleTutorials;

        private HNF _state;

        [Json] public string CurrentTutorialStep { get; private set; }

        [Json] public TutorialType CurrentTutorialType { get; private set; }

        /// <summary>
        /// A new state starts every flow afresh. A loaded state that was inside a tutorial without
        /// a checkpoint cannot resume it, so that tutorial is ended.
        /// </summary>
        public void Initialize(HNF state, bool isNew)
        {
            _state = state;

            if (isNew)
            {
                CurrentTutorialStep = string.Empty;
                CurrentTutorialType = TutorialType.None;

                OnboardingTutorialState = new MainTutorialFlow();
                ForgeTutorialState = new ForgeTutorialFlow();
                TrainingTutorialState = new TrainingCampTutorialFlow();
                BattleItemsTutorialState = new BattleItemsTutorialFlow();
                TroopsTutorialState = new TroopsTutorialFlow();
                ProvinceStoryState = new ProvinceStoryFlow();
                CompletedSimpleTutorials = new HashSet<SimpleTutorialType>();
            }

            OnboardingTutorialState.PA(state, state.Config);
            ForgeTutorialState.PA(state, state.Config);
            TrainingTutorialState.PA(state, state.Config);
            BattleItemsTutorialState.PA(state);
            TroopsTutorialState.PA(state.Config);

            if (!isNew && CurrentTutorialType != TutorialType.None && string.IsNullOrEmpty(CurrentTutorialStep))
            {
                EndCurrentTutorial();
            }
        }

        /// <summary>
        /// An empty next step ends the tutorial; otherwise only a checkpoint is kept, so a reload
        /// resumes from the last checkpoint.
        /// </summary>
        public void UA(UpdateActiveTutorialStepOperation a)
        {
            if (string.IsNullOrEmpty(a.NextStepId))
            {
                EndCurrentTutorial();
            }
            else if (a.Checkpoint)
            {
                CurrentTutorialStep = a.NextStepId;
            }
        }

        /// <summary>
        /// A tutorial already started is left as it is; otherwise it becomes the current one.
        /// </summary>
        public void SA(StartTutorialFlowOperation a)
        {
            var flow = GetFlow(a.Tutorial);
            if (flow.Started)
            {
                return;
            }

            XUF.GA(FA(a.Tutorial), "TutorialsState.cs:118");

            flow.LA();

            CurrentTutorialType = a.Tutorial;
            CurrentTutorialStep = a.FirstStepId;
        }

        public void TA(StartProvinceStoryOperation a)
        {
            if (ProvinceStoryState.Started)
            {
                return;
            }

            XUF.GA(CA(a.ProvinceId), "TutorialsState.cs:131");

            ProvinceStoryState.SA(a.ProvinceId);

            CurrentTutorialType = TutorialType.ProvinceStory;
            CurrentTutorialStep = a.FirstStepId;
        }

        public void OA(CompleteSimpleTutorialOperation a)
        {
            CompletedSimpleTutorials.Add(a.Tutorial);
        }

        /// <summary>
        /// Clears the current tutorial before completing it. A flow completes, and its event is
        /// raised, only the first time.
        /// </summary>
        private void EndCurrentTutorial()
        {
            if (CurrentTutorialType == TutorialType.None)
            {
                return;
            }

            var previous = CurrentTutorialType;
            var flow = GetFlow(previous);

            CurrentTutorialStep = string.Empty;
            CurrentTutorialType = TutorialType.None;

            if (flow.Completed)
            {
                return;
            }

            flow.QA();
            _state.XI(new TutorialFlowCompletedEvent(previous));
        }

        private AHI GetFlow(TutorialType a)
        {
            switch (a)
            {
                case TutorialType.Onboarding:
                    return OnboardingTutorialState;
                case TutorialType.Forge:
                    return ForgeTutorialState;
                case TutorialType.TrainingCamp:
                    return TrainingTutorialState;
                case TutorialType.BattleItems:
                    return BattleItemsTutorialState;
                case TutorialType.Troops:
                    return TroopsTutorialState;
                case TutorialType.ProvinceStory:
                    return ProvinceStoryState;
                default:
                    throw new ArgumentException("Unknown tutorial type " + a);
            }
        }

        /// <summary>
        /// True while the flow can still be started.
        /// </summary>
        public bool FA(TutorialType a)
        {
            return GetFlow(a).XA;
        }

        public bool CA(string a)
        {
            if (CurrentTutorialType != TutorialType.None)
            {
                return false;
            }

            return ProvinceStoryState.CA(a);
        }

        public bool IA(TutorialType a)
        {
            return GetFlow(a).Completed;
        }

        public bool IA(SimpleTutorialType a)
        {
            return CompletedSimpleTutorials.Contains(a);
        }

        /// <summary>
        /// Modifiers hold only while a tutorial is current, and only those that tutorial grants.
        /// </summary>
        public bool JA(GameLogicModifier a)
        {
            if (CurrentTutorialType == TutorialType.None)
            {
                return false;
            }

            return GetFlow(CurrentTutorialType).DA(a);
        }

        public string EA => ProvinceStoryState.CurrentProvinceId;

        /// <summary>
        /// Only the current tutorial sees operations, so a flow only advances while it runs.
        /// </summary>
        public void NA(DNF a, OperationResult b, List<GNF> c)
        {
            if (CurrentTutorialType == TutorialType.None)
            {
                return;
            }

            GetFlow(CurrentTutorialType).NA(a, b, c);
        }
    }
}
