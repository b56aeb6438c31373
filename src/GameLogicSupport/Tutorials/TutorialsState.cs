/*
 * Combines the state of every completable tutorial flow, the set of completed simple tutorials,
 * and a single current tutorial type and checkpoint step. Initialize either replaces everything
 * with fresh flows (when loadFromFullState is true) or keeps the loaded ones, then passes
 * dependencies to each flow through PA. It also ends a resumed tutorial that never reached a
 * checkpoint. Operations start a flow (SA, TA), advance or end the current one (UA) and record
 * simple tutorials (OA). GetTutorialState maps a type to its flow for the queries and for
 * forwarding operations to the current flow through NA.
 */
using System;
using System.Collections.Generic;
using GameLogic;
using GameLogic.Missions;
using GameLogic.Tutorials;
using GameLogicSupport.Json;
using JetBrains.Annotations;

namespace A
{
    public sealed class TutorialsState : KHI
    {
        // Completable tutorials
        [Json]
        public MainTutorialFlow OnboardingTutorialState;

        [Json]
        public ForgeTutorialFlow ForgeTutorialState;

        [Json]
        public TrainingCampTutorialFlow TrainingTutorialState;

        [Json]
        public BattleItemsTutorialFlow BattleItemsTutorialState;

        [Json]
        public TroopsTutorialFlow TroopsTutorialState;

        [Json]
        public ProvinceStoryFlow ProvinceStoryState;

        // Simple tutorials
        [Json]
        public HashSet<SimpleTutorialType> CompletedSimpleTutorials;

        /// <summary>
        /// Not saved to JSON; set in Initialize and used to raise completion events.
        /// </summary>
        private HNF _gameState;
        private XNF _gameLogicConfig;

        // The current Step
        [Json]
        public string CurrentTutorialStep { get; private set; }

        // The current Tutorial
        [Json]
        public TutorialType CurrentTutorialType { get; private set; }

        /// <summary>
        /// When loadFromFullState is true, every saved field is replaced with a new empty instance,
        /// so loaded values are discarded. Otherwise the loaded flows are kept and must be non-null
        /// for the PA calls below.
        /// </summary>
        public void Initialize(HNF gameState, bool loadFromFullState)
        {
            _gameState = gameState;
            _gameLogicConfig = _gameState.Config;

            if (loadFromFullState)
            {
                CurrentTutorialStep = String.Empty;
                CurrentTutorialType = TutorialType.None;

                OnboardingTutorialState = new MainTutorialFlow();
                ForgeTutorialState = new ForgeTutorialFlow();
                TrainingTutorialState = new TrainingCampTutorialFlow();
                BattleItemsTutorialState = new BattleItemsTutorialFlow();
                TroopsTutorialState = new TroopsTutorialFlow();
                ProvinceStoryState = new ProvinceStoryFlow();
                CompletedSimpleTutorials = new HashSet<SimpleTutorialType>();
            }

            // BattleItemsTutorialState receives only the game state and TroopsTutorialState only
            // the config; ProvinceStoryState receives no PA call.
            OnboardingTutorialState.PA(gameState, _gameLogicConfig);
            ForgeTutorialState.PA(gameState, _gameLogicConfig);
            TrainingTutorialState.PA(gameState, _gameLogicConfig);
            BattleItemsTutorialState.PA(gameState);
            TroopsTutorialState.PA(_gameLogicConfig);

            if (!loadFromFullState && 
                CurrentTutorialType != TutorialType.None &&
                String.IsNullOrEmpty(CurrentTutorialStep))
            {
                // we are loading a client progress from before and are in the middle of a "checkpointless" tutorial, so end it now
                // (Can happen if the user closed the app in the middle of a tutorial that didn't have a checkpoint yet)
                EndCurrentTutorial();
            }
        }

        /// <summary>
        /// An empty NextStepId ends the current tutorial. A non-empty step is stored only when it
        /// is a checkpoint, so a step without a checkpoint leaves the previous one, possibly empty,
        /// which Initialize then treats as checkpointless on reload.
        /// </summary>
        public void UA(UpdateActiveTutorialStepOperation operation)
        {
            if (string.IsNullOrEmpty(operation.NextStepId))
            {
                // done with tutorials
                EndCurrentTutorial();
            }
            else
            {
                if (operation.Checkpoint)
                {
                    CurrentTutorialStep = operation.NextStepId;
                }
            }
        }

        /// <summary>
        /// Clears the current tutorial and step before completing it. The completion event is raised
        /// only the first time the tutorial completes, so repeated endings add no duplicates.
        /// </summary>
        private void EndCurrentTutorial()
        {
            // With nothing current there is nothing to end, so repeated calls are harmless.
            if (CurrentTutorialType == TutorialType.None)
            {
                return;
            }

            TutorialType prevTutorial = CurrentTutorialType;

            // end tutorial
            var prevTutorialState = GetTutorialState(prevTutorial);

            // Type and step are cleared before the Completed check, so even an already completed
            // flow stops being current.
            CurrentTutorialStep = String.Empty;
            CurrentTutorialType = TutorialType.None;

            if (prevTutorialState.Completed)
            { 
                return; // nothing to do
            }

            prevTutorialState.QA();

            _gameState.XI(new TutorialFlowCompletedEvent(prevTutorial));
        }

        /// <summary>
        /// Does nothing if the flow has already started. Otherwise it checks FA, calls LA on the
        /// flow and makes this tutorial current at FirstStepId. A tutorial that is already current
        /// is replaced without being ended.
        /// </summary>
        public void SA(StartTutorialFlowOperation operation)
        {
            var tutorialState = GetTutorialState(operation.Tutorial);

            if (tutorialState.Started)
            {
                return; // already started
            }

            // For a state that has been started, XA is false, so this assert only passes for
            // a tutorial that has not been started.
            XUF.GA(FA(operation.Tutorial), "TutorialsState.cs:118");

            tutorialState.LA();

            CurrentTutorialType = operation.Tutorial;
            CurrentTutorialStep = operation.FirstStepId;
        }

        /// <summary>
        /// The province story starts through ProvinceStoryState.SA with the province id rather than
        /// through LA. The CA check also requires that no tutorial is current.
        /// </summary>
        public void TA(StartProvinceStoryOperation operation)
        {
            if (ProvinceStoryState.Started)
            {
                return; // already started
            }

            XUF.GA(CA(operation.ProvinceId), "TutorialsState.cs:131");

            ProvinceStoryState.SA(operation.ProvinceId);

            CurrentTutorialType = TutorialType.ProvinceStory;
            CurrentTutorialStep = operation.FirstStepId;
        }

        public void OA(CompleteSimpleTutorialOperation operation)
        {
            // HashSet, so completing the same simple tutorial twice changes nothing.
            CompletedSimpleTutorials.Add(operation.Tutorial);
        }

        /// <summary>
        /// TutorialType.None and unknown values throw ArgumentException, which is why
        /// EndCurrentTutorial, JA and NA check for None first.
        /// </summary>
        private AHI GetTutorialState(TutorialType tutorialType)
        {
            switch (tutorialType)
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
                    throw new ArgumentException("Unknwon tutorial type " + tutorialType);
            }
        }

        public bool FA(TutorialType tutorial)
        {
            // For the province story, XA means not started.
            return GetTutorialState(tutorial).XA;
        }

        /// <summary>
        /// True only with no tutorial current, no province story running and this province not
        /// already completed.
        /// </summary>
        public bool CA(string provinceId)
        {
            if (CurrentTutorialType != TutorialType.None)
            {
                return false;
            }

            return ProvinceStoryState.CA(provinceId);
        }

        public bool IA(TutorialType tutorial)
        {
            return GetTutorialState(tutorial).Completed;
        }

        public bool IA(SimpleTutorialType simpleTutorial)
        {
            return CompletedSimpleTutorials.Contains(simpleTutorial);
        }

        /// <summary>
        /// Only the current flow can grant a modifier; with none current every modifier is refused.
        /// </summary>
        public bool JA(GameLogicModifier modifier)
        {
            if (CurrentTutorialType == TutorialType.None)
            {
                return false;
            }

            return GetTutorialState(CurrentTutorialType).DA(modifier);
        }

        public string EA
        {
            // Empty when no province story is running.
            get { return ProvinceStoryState.CurrentProvinceId; }
        }

        /// <summary>
        /// Operations are forwarded only to the current flow; flows that are not current never see
        /// them.
        /// </summary>
        public void NA(OperationBase operation, OperationResult result, List<GNF> resultEvents)
        {
            if (CurrentTutorialType == TutorialType.None)
            {
                return;
            }

            var tutorialState = GetTutorialState(CurrentTutorialType);
            tutorialState.NA(operation, result, resultEvents);
        }
    }
}
