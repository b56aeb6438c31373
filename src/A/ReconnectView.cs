/*
 * Race view that shows a reconnect countdown. BeginReconnect works out how much of a five-second
 * cooldown remains since the last completed cooldown. It passes that, along with the countdown
 * length and CooldownComplete as callback, to the screen. CooldownComplete tells RaceRecordSystem
 * the cooldown finished and stamps the time that starts the next cooldown.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
    public sealed class ReconnectView : AView
    {
        /// <summary>
        /// At 10,000,000 ticks per second this is 5 seconds.
        /// </summary>
        private const long ReconnectCooldownTicks = 50000000L;

        public static long LastReconnectTicks;

        [UsedImplicitlyAttribute]
        public ReconnectScreen Screen;

        private RaceRecordSystem m_RaceRecordSystem;
        private bool m_ShowRetry;
        private long m_ReconnectTimestamp;

        public event Action OnRequestRaceRetry;

        //============ Properties ============//

        public override string Name => "Reconnect";
        public override GameObject Container => Screen.gameObject;

        public override bool IsFullscreen => false;
        public override bool RaycastBlocker => false;
        public override ViewCategory Category => ViewCategory.Race;

        //============ Methods ============//
        
        public void BeginReconnect(int reconnectCountdownSeconds, bool showRetry)
        {
            long now = DateTime.UtcNow.Ticks;
            // This is the remaining cooldown. For example, 2 s after the last stamp it is 3 s
            // worth of ticks, and 6 s after it is clamped to 0. Before any stamp the timestamp is
            // 0, so it is also 0.
            long ticksSinceLastReconnect = Math.Max(0, ReconnectCooldownTicks - (now - m_ReconnectTimestamp));
            float reconnectCountdownCompleteSeconds = ticksSinceLastReconnect / (float)TimeSpan.TicksPerSecond;
            
            m_ShowRetry = showRetry;
            Screen.Initialize(reconnectCountdownSeconds, CooldownComplete, reconnectCountdownCompleteSeconds);
        }
        
        public override void OpenAction()
        {
            GVN.I(OnRequestRaceRetry);
            Screen.gameObject.SetActive(true);
        }

        public override void CloseActionCompleted()
        {
            Screen.gameObject.SetActive(false);
        }
        
        private void CooldownComplete()
        {
            m_RaceRecordSystem.OnCooldownCompleted(m_ShowRetry);
            // The stamp is taken after the callback and starts the window for the next
            // BeginReconnect.
            m_ReconnectTimestamp = DateTime.UtcNow.Ticks;
        }

        //============ Private ============//
        
        // Called by Unity
        [UsedImplicitlyAttribute]
        private void Start()
        {
            m_RaceRecordSystem = SystemManager.GetSystem<RaceRecordSystem>();
        }
        
        // Called by Unity
        [UsedImplicitlyAttribute]
        private void Update()
        {
        }
    }
}
