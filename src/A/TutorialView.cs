/*
 * Overlay view that runs the tutorial. Opening loads the "Tutorial" scene. A frame later it finds
 * the scene's TutorialSetup, starts the music, freezes time and input, and shows a welcome
 * dialogue whose callback restores time and enables tutorial input. CompleteTutorial raises
 * TutorialCompleted, sets the race container type, closes the view, and next frame shows a
 * completion speech that leads to a sign-in offer. Closing re-enables game input and loads the
 * home scene.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
    public sealed class TutorialView : AView
    {
        private RaceRecordSystem m_RaceRecordSystem;
        private TutorialSetup m_TutorialMusic;
        private GameSystem m_GameSystem;
        private SocialSystem m_SocialSystem;
        private DataSystem m_DataSystem;

        public event Action TutorialCompleted;
        
        public override string Name => "Tutorial";

        public override bool IsFullscreen => false;
        public override bool RaycastBlocker => false;
        public override bool ClosesOnHomeAction => true;
        public override ViewCategory Category => ViewCategory.Overlay;

        //============ Methods ============//

        public override void OpenAction()
        {
            UiAnalytics.RecordUiEvent(UiAnalytics.Category.Beginning, "Tutorial Start");

            UnityEngine.SceneManagement.SceneManager.LoadScene("Tutorial");
            
            // A non-async LoadScene completes on the next frame, so StartTutorial is deferred
            // until the scene's objects can be found.
            CoroutineUtils.RunNextFrame(this, StartTutorial);
        }
        
        // Called by Unity
        [UsedImplicitlyAttribute]
        private void Start()
        {
            m_GameSystem = SystemManager.GetSystem<GameSystem>();
            m_RaceRecordSystem = SystemManager.GetSystem<RaceRecordSystem>();
            m_SocialSystem = SystemManager.GetSystem<SocialSystem>();
            m_DataSystem = SystemManager.GetSystem<DataSystem>();
        }

        public override void CloseActionCompleted()
        {
            // Undoes the input disable done in StartTutorial.
            m_GameSystem.InputController.enabled = true;
            SceneTransitions.LoadHomeScene();
            
            UiAnalytics.RecordUiEvent(UiAnalytics.Category.Beginning, "Tutorial Completed");
        }

        public void CompleteTutorial()
        {
            GVN.I(TutorialCompleted);
            m_RaceRecordSystem.SetContainerType("Gameplay");

            m_GameSystem.CloseView();
        
            // The speech is deferred one frame, until after CloseView has run.
            CoroutineUtils.RunNextFrame(this, ShowTutorialCompletedSpeech);
        }

        private void OpenSocialOnboardDialog()
        {
            // "No" records the decline in settings. "Yes" calls SocialSystem.SignIn.
            m_GameSystem.OpenModalDialog(
                "SocialOnboard",
                new LocalizedText("dialog.login.googleplay.title"),
                new LocalizedText("dialog.login.googleplay.message"),
                DialogImage.GooglePlay,
                DialogType.Choice,
                null,
                new[]
                {
                    new ModalDialog.Button(new LocalizedText("button.no"), DeclineSocialOnboard, ButtonColor.Grey),
                    new ModalDialog.Button(new LocalizedText("button.yes"), m_SocialSystem.SignIn, ButtonColor.Green)
                });
        }
        
        private void StartTutorial()
        {
            // The Tutorial scene must contain a TutorialSetup, because the result is used without
            // a null check.
            m_TutorialMusic = UnityEngine.Object.FindObjectOfType<TutorialSetup>();
            m_TutorialMusic.StartMusic();
            
            m_GameSystem.InputController.enabled = false;
            // Time stays frozen until the welcome dialogue's callback, OnTutorialStart, sets
            // timeScale back to 1.
            Time.timeScale = 0;
            
            m_GameSystem.OpenDialogueView("Welcome", new LocalizedText("speech.welcome"), true, false, OnTutorialStart);
        }

        private void ShowTutorialCompletedSpeech()
        {
            m_GameSystem.OpenDialogueView("TutorialCompleted", new LocalizedText("speech.tutorialcompleted"), true, true, OpenSocialOnboardDialog);
            // Sets the race speed to 1 as the completion speech opens.
            m_GameSystem.RaceController.SetSpeed(1f);
        }

        private void DeclineSocialOnboard()
        {
            // Stored in settings, which keeps the declined choice in DataSystem.
            m_DataSystem.Settings.SocialOnboardDeclined = true;
        }
            
        private void OnTutorialStart()
        {
            Time.timeScale = 1;
            
            m_TutorialMusic.EnableInput();
            
            UiAnalytics.RecordUiEvent(UiAnalytics.Category.Beginning, "Tutorial Speech");
        }
    }
}
