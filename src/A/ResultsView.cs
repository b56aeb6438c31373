/*
 * Full-screen results view for a finished race. CalculateRewards must run before the view opens:
 * it stores the session data, XP result and time multiplier, and OpenAction passes them to the
 * screen. Only QuickRace sessions are accepted, and any other session type throws. The remaining
 * public methods forward to GameSystem.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
    public sealed class ResultsView : AView
    {
        public ResultsScreen Screen;

        [CanBeNull] private GameSystem m_GameSystem;
        [CanBeNull] private XPResult m_XPResult;
        private float m_TimeMultiplier;
        [CanBeNull] private PlayerSessionData _mData;

        public event Action<int> OnOpenComplete;

        public PlayerSessionData GameSessionData
        {
            get => _mData;
            private set => _mData = value;
        }

        //============ Properties ============//
        public override string Name => "Results";
        public override GameObject Container => Screen.gameObject;
        public override bool IsFullscreen => true;

        public override bool RaycastBlocker => false;
        public override bool ClosesOnHomeAction => true;
        public override ViewCategory Category => ViewCategory.Race;
        public override bool RequiresEnergyWhenLaunchingView => true;
        
        //============ Methods ============//        
        
        public override void OpenAction()
        {
            var sessionType = GameSessionData.SessionType;
            
            switch (sessionType)
            {
                case SessionType.QuickRace:
                    // Reads Rank from m_XPResult, so CalculateRewards must already have supplied a
                    // non-null result.
                    GVN.I(OnOpenComplete, m_XPResult.Rank);
                    Screen.Initialize(this, m_TimeMultiplier, m_XPResult);
                    break;
                
                default:
                    // The throw happens before the screen is activated, so for an unsupported
                    // session the screen stays hidden.
                    throw new Exception("Entered QuickRaceResults but sessionType was: " + GameSessionData.SessionType);
            }
            
            Screen.gameObject.SetActive(true);
        }

        public override void CloseActionCompleted()
        {
            Screen.gameObject.SetActive(false);
        }

        //============ Private ============//        
        
        // Called by Unity
        [UsedImplicitly]
        private void Start()
        {
            m_GameSystem = SystemManager.GetSystem<GameSystem>();
        }
        
        /// <summary>
        /// Only stores the inputs and computes nothing. The values are consumed on the next
        /// OpenAction.
        /// </summary>
        public void CalculateRewards(PlayerSessionData sessionData, XPResult xpResult, float timeMultiplier)
        {
            GameSessionData = sessionData;
            m_XPResult = xpResult;
            m_TimeMultiplier = timeMultiplier;
        }

        // Invoked from other code
        public void StartRankCountUp(int singleTapsRequired, int rankTapsRequired, Action onCountUpReady)
        {
            m_GameSystem.StartRankCountUp(singleTapsRequired, rankTapsRequired, onCountUpReady);
        }

        // Invoked from other code
        public void ReturnToHome()
        {
            m_GameSystem.ReturnToHome();
        }
    }
}
