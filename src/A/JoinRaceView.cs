/*
 * View shown while joining a race. OpenAction validates the current race record; if the record is
 * invalid it cancels back home, otherwise it shows the screen and starts loading the arena scene
 * named by the record asynchronously. Update polls that load. When it finishes, Update places
 * spectators and spline offsets using the record's grid spacing, and sets camera spacing and zoom
 * only if no join request has yet succeeded. CanCommenceRace stamps the request time and hands
 * OnRaceRequested to RaceRecordSystem as a callback. That callback reports timing and updates the
 * screen on success, or cancels unless a cancel is already underway.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
    public sealed class JoinRaceView : AView
    {
        public KVN Screen;

        private GameSystem m_GameSystem;
        private RaceRecordSystem m_RaceRecordSystem;
        private CameraSystem m_CameraSystem;
        private DataSystem m_DataSystem;

        /// <summary>
        /// PreciseClock seconds at request time. It is used both for the networking timing event
        /// and by the screen.
        /// </summary>
        private double m_RequestStartTime;
        
        private AsyncOperation m_LoadRaceScene;
        private string m_ArenaName;
        /// <summary>
        /// Set by CancelRace so that a later failed request callback does not cancel a second time.
        /// </summary>
        private bool m_StopArenaLoading;

        /// <summary>
        /// Once a join request succeeds, Update leaves the camera grid spacing and zoom alone.
        /// </summary>
        private bool m_JoiningRace;

        //============ Properties ============//
        
        public override string Name => "JoinRace";
        public override GameObject Container => Screen.gameObject;

        public override bool IsFullscreen => false;
        public override bool RaycastBlocker => false;

        public override ViewCategory Category => ViewCategory.Race;

        
        /// <summary>
        /// True only while an asynchronous load is pending. It is false before any load and after
        /// Update clears the operation.
        /// </summary>
        public bool IsLoading => m_LoadRaceScene != null && !m_LoadRaceScene.isDone;
        
        //============ Methods ============//

        public override void OpenAction()
        {
            m_StopArenaLoading = false;
            m_JoiningRace = false;

            var raceStarted = m_RaceRecordSystem.Record;
            // A non-empty ArenaId is required because it is the scene name passed to
            // LoadSceneAsync.
            var validRaceStarted = SessionValidator.IsValid(raceStarted) && !string.IsNullOrEmpty(raceStarted.ArenaId);
            // "<UNKNOWN>" only shows up in the cancel log message.
            m_ArenaName = validRaceStarted ? raceStarted.ArenaId : "<UNKNOWN>";

            if (!validRaceStarted)
            {
                // Passing false skips the forfeit event, since no race was actually entered.
                CancelRace(false);
                return;
            }
            
            Screen.JV(this, raceStarted, m_RaceRecordSystem.GetErrorDialog(raceStarted.ArenaId));
            Screen.gameObject.SetActive(true);
            
            m_LoadRaceScene = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(raceStarted.ArenaId);
        }

        public override void CloseActionCompleted()
        {
            m_CameraSystem.ResetCamera();
            Screen.gameObject.SetActive(false);
        }

        //============ Private ============//

        // Called by Unity
        [UsedImplicitlyAttribute]
        private void Start()
        {
            m_GameSystem = SystemManager.GetSystem<GameSystem>();
            m_RaceRecordSystem = SystemManager.GetSystem<RaceRecordSystem>();
            m_CameraSystem = SystemManager.GetSystem<CameraSystem>();
            m_DataSystem = SystemManager.GetSystem<DataSystem>();
        }

        // Called by Unity
        [UsedImplicitlyAttribute]
        private void Update()
        {
            if (Status != AViewStatus.Open)
            {
                return;
            }

            if (m_LoadRaceScene == null)
            {
                return;
            }

            if (m_LoadRaceScene.isDone)
            {
                // Re-reads the record, which must still be valid when the load completes.
                var gridSpacing = m_RaceRecordSystem.Record.Grid.Spacing;
                
                if (!m_JoiningRace)
                {
                    m_CameraSystem.GridSpacing = gridSpacing;
                    m_CameraSystem.ZoomLevel = 1;
                }

                m_GameSystem.RaceController.MoveSpectatorsToPositions(gridSpacing, Screen.HV);
                m_GameSystem.RaceController.AssignSplinePlayerOffsets(1);
                
                // Clearing the operation makes this placement block run only once per load.
                m_LoadRaceScene = null;
            }
        }

        /// <summary>
        /// Returns the status from TryCommenceRace at once. OnRaceRequested is invoked later by
        /// RaceRecordSystem.
        /// </summary>
        public RaceRequestStatus CanCommenceRace(Tier tier, DPR vehicle, Trail trail)
        {
            m_RequestStartTime = PreciseClock.Instance.Seconds;

            return m_RaceRecordSystem.TryCommenceRace(tier, vehicle, trail, OnRaceRequested);
        }
        
        public void CancelRace(bool forfeitedRace = false)
        {
            GuardedDebug.Log("Cancelling race in arena " + m_ArenaName);

            if (forfeitedRace)
            {
                var raceStarted = m_RaceRecordSystem.Record;
                EventTracker.TrackEvent(EventCategory.Gameplay, "ForfeitRace", raceStarted.PlayerSessionId, null);
            }
            
            // The flag is raised before the record is reset, so OnRaceRequested sees the cancel
            // and does not call back into CancelRace.
            m_StopArenaLoading = true;
            
            m_RaceRecordSystem.ResetRecord();

            SceneTransitions.LoadHomeScene();
            
            m_GameSystem.ReturnToHome();
        }

        // Called back from RaceRecordSystem.TryCommenceRace
        private void OnRaceRequested()
        {
            if (SessionValidator.IsValid(m_RaceRecordSystem.Record))
            {
                m_CameraSystem.ResetCamera();

                m_JoiningRace = true;

                // Elapsed request time is the current PreciseClock reading minus
                // m_RequestStartTime.
                EventTracker.TrackTiming(TimingCategory.Networking, PreciseClock.Instance.Seconds - m_RequestStartTime, "RequestRace", m_RaceRecordSystem.Record.ArenaId);

                GuardedDebug.Log("Arena: " + m_RaceRecordSystem.Record.ArenaId);
                Screen.VN(m_RaceRecordSystem.Record, m_DataSystem.Config, m_RequestStartTime);
                return;
            }

            // An invalid record after the request returns home, unless CancelRace has already done
            // so.
            if (!m_StopArenaLoading)
            {
                CancelRace(false);
            }
        }

        public void HideLoadingScreen()
        {
            m_GameSystem.SetLoadingScreenVisible(false);
        }
    }
}
