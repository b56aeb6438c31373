using System;
using System.Collections.Generic;
using GameLogic;
using GameLogic.Inventory;
using GameLogic.Missions;
using GameLogic.Offers;
using GameLogic.Tutorials;
using GameLogicSupport.Json;
using GameLogicSupport.Operations;
using JetBrains.Annotations;

namespace GameLogicSupport.Tutorials
{
    /// <summary>
    /// Holds every tutorial's state plus the current tutorial and step. Only one tutorial is
    /// current at a time, and operations are passed on to that one only.
    /// </summary>
    public sealed class TutorialsState : IOperationTracker
    {
        // Completable tutorials
        [Json]
        public OnboardingTutorialState OnboardingTutorialState;

        [Json]
        public ForgeTutorialState ForgeTutorialState;

        [Json]
        public TrainingCampTutorialState TrainingTutorialState;

        [Json]
        public BattleItemsTutorialState BattleItemsTutorialState;

        [Json]
        public TroopsTutorialState TroopsTutorialState;

        [Json]
        public ProvinceStoryState ProvinceStoryState;

        // Simple tutorials
        [Json]
        public HashSet<SimpleTutorialType> CompletedSimpleTutorials;

        private GameState _gameState;
        private GameLogicConfig _gameLogicConfig;

        // The current Step
        [Json]
        public string CurrentTutorialStep { get; private set; }

        // The current Tutorial
        [Json]
        public TutorialType CurrentTutorialType { get; private set; }

        /// <summary>
        /// Must be called before anything else. loadFromFullState resets all progress; otherwise
        /// the deserialized states are kept and only re-initialized.
        /// </summary>
        public void SetGameState(GameState gameState, bool loadFromFullState)
        {
            _gameState = gameState;
            _gameLogicConfig = _gameState.Config;

            if (loadFromFullState)
            {
                CurrentTutorialStep = String.Empty;
                CurrentTutorialType = TutorialType.None;

                OnboardingTutorialState = new OnboardingTutorialState();
                ForgeTutorialState = new ForgeTutorialState();
                TrainingTutorialState = new TrainingCampTutorialState();
                BattleItemsTutorialState = new BattleItemsTutorialState();
                TroopsTutorialState = new TroopsTutorialState();
                ProvinceStoryState = new ProvinceStoryState();
                CompletedSimpleTutorials = new HashSet<SimpleTutorialType>();
            }

            OnboardingTutorialState.Initialize(gameState, _gameLogicConfig);
            ForgeTutorialState.Initialize(gameState, _gameLogicConfig);
            TrainingTutorialState.Initialize(gameState, _gameLogicConfig);
            // BattleItemsTutorialState is initialized without the config.
            BattleItemsTutorialState.Initialize(gameState);
            TroopsTutorialState.Initialize(_gameLogicConfig);

            // Without a checkpoint the step cannot be resumed, so the tutorial is ended and marked
            // complete instead of being left running.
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
        /// An empty next step ends the tutorial. Otherwise the step is only saved when it is a
        /// checkpoint, so a reload resumes from the last checkpoint.
        /// </summary>
        public void TutorialStepCompleted(TutorialStepCompletedOperation operation)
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
        /// Clears the current tutorial and step before completing it. The end operation is queued
        /// only the first time the tutorial completes, so repeated endings add no duplicates.
        /// </summary>
        private void EndCurrentTutorial()
        {
            if (CurrentTutorialType == TutorialType.None)
            {
                return;
            }

            TutorialType prevTutorial = CurrentTutorialType;

            // end tutorial
            var prevTutorialState = GetTutorialState(prevTutorial);

            CurrentTutorialStep = String.Empty;
            CurrentTutorialType = TutorialType.None;

            if (prevTutorialState.Completed)
            { 
                return; // nothing to do
            }

            prevTutorialState.Complete();

            // Queued as delayed, so it runs after the current operation rather than inside it.
            _gameState.AddDelayedGameStateOperation(new TutorialEndedOperation(prevTutorial));
        }

        /// <summary>
        /// Does nothing if the tutorial was already started. Otherwise it becomes the current
        /// tutorial, replacing any other without ending it.
        /// </summary>
        public void StartTutorial(TutorialStartedOperation operation)
        {
            var tutorialState = GetTutorialState(operation.Tutorial);

            if (tutorialState.Started)
            {
                return; // already started
            }

            // For a state that has been started, IsActive is false, so this assert only passes for
            // a tutorial that has not been started.
            SharedUtils.Assert(CanBeStartedToSkipForcefully(operation.Tutorial), "TutorialsState.cs:118");

            tutorialState.Start();

            CurrentTutorialType = operation.Tutorial;
            CurrentTutorialStep = operation.FirstStepId;
        }

        public void ProvinceStoryStarted(ProvinceStoryStartedOperation operation)
        {
            if (ProvinceStoryState.Started)
            {
                return; // already started
            }

            // Asserts that no other tutorial is current and that this province's story has not
            // been finished.
            SharedUtils.Assert(CanBeStartedToSkipForcefully(operation.ProvinceId), "TutorialsState.cs:131");

            ProvinceStoryState.Start(operation.ProvinceId);

            CurrentTutorialType = TutorialType.ProvinceStory;
            CurrentTutorialStep = operation.FirstStepId;
        }

        public void SimpleTutorialCompleted(SimpleTutotialCompletedOperation operation)
        {
            CompletedSimpleTutorials.Add(operation.Tutorial);
        }

        /// <summary>
        /// Throws for TutorialType.None or any unlisted type, so callers check for None first.
        /// </summary>
        private BaseTutorialState GetTutorialState(TutorialType tutorialType)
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
                    throw new GameLogicException("Unknwon tutorial type " + tutorialType);
            }
        }

        /// <summary>
        /// Returns true only if the tutorial has not been started yet.
        /// </summary>
        public bool CanBeStartedToSkipForcefully(TutorialType tutorial)
        {
            return GetTutorialState(tutorial).IsActive;
        }

        public bool CanBeStartedToSkipForcefully(string provinceId)
        {
            if (CurrentTutorialType != TutorialType.None)
            {
                return false;
            }

            return ProvinceStoryState.CanBeStarted(provinceId);
        }

        public bool IsTutorialCompleted(TutorialType tutorial)
        {
            return GetTutorialState(tutorial).Completed;
        }

        public bool IsSimpleTutorialCompleted(SimpleTutorialType simpleTutorial)
        {
            return CompletedSimpleTutorials.Contains(simpleTutorial);
        }

        /// <summary>
        /// Modifiers apply only while a tutorial is current, and only the ones that tutorial
        /// grants.
        /// </summary>
        public bool AddGameLogicModifiers(GameLogicModifier modifier)
        {
            if (CurrentTutorialType == TutorialType.None)
            {
                return false;
            }

            return GetTutorialState(CurrentTutorialType).AddGameLogicModifiers(modifier);
        }

        public string CurrentProvinceStoryId
        {
            get { return ProvinceStoryState.CurrentProvinceId; }
        }

        /// <summary>
        /// Tutorials that are not current never see operations, so their progress only advances
        /// while they are current.
        /// </summary>
        public void TrackOperation(GameStateOperation operation, OperationResult result, List<GameStateEvent> resultEvents)
        {
            if (CurrentTutorialType == TutorialType.None)
            {
                return;
            }

            var tutorialState = GetTutorialState(CurrentTutorialType);
            tutorialState.TrackOperation(operation, result, resultEvents);
        }
    }
}
