/*
 * Drives an energy refill timer and schedules a refill notification. Initialize, the JZY.ZO
 * callback, subscribes itself once to config.ZO so later config events rerun it. It then waits for
 * player.DA and server time sync, and only when HO.PO(XY) is true does it call player.ZA and start
 * running. While running, Update copies player.OA() into RemainingSeconds each frame. It calls
 * player.IZ(1, 0) when a changed reading is at or below zero and player.CP is false.
 */
namespace A
{
    using JetBrains.Annotations;
    using System;
    using System.Collections;
    using UnityEngine;

    public sealed class EnergyRefillManager : MonoBehaviour
    {
        private NMO player;
        private TJO config;
        private ABO notifications;
        private int remainingSeconds;
        private bool running;
        private bool subscribed;
        /// <summary>
        /// Starts at -1 so the first non-negative reading counts as a change.
        /// </summary>
        private int lastRemainingSeconds = -1;

        public int RemainingSeconds
        {
            get
            {
                return this.remainingSeconds;
            }
        }

        [UsedImplicitly]
        private void Awake()
        {
            JZY.ZO<EnergyRefillManager>(this, new Action(this.Initialize), new XZY[] { XZY.ZO<NMO>(new Action<NMO>(this.SetPlayer)), XZY.ZO<ABO>(new Action<ABO>(this.SetNotifications)), XZY.ZO<TJO>(new Action<TJO>(this.SetConfig)) });
        }

        [UsedImplicitly]
        private void Update()
        {
            if (this.running)
            {
                this.UpdateTimer();
            }
        }

        public void Restart()
        {
            this.Stop();
            this.Initialize();
        }

        public void Stop()
        {
            this.running = false;
        }

        public void Initialize()
        {
            // Initialize is itself the handler, so the flag stops it being added again on each
            // run.
            if (!this.subscribed)
            {
                this.config.ZO += new System.Action(this.Initialize);
                this.subscribed = true;
            }
            base.StopAllCoroutines();
            base.StartCoroutine(this.WaitForInitialization());
        }

        private IEnumerator WaitForInitialization()
        {
            while (!this.player.DA || !this.player.ServerTimeSynced)
            {
                yield return null;
            }
            if (!this.config.CO.HO.PO(this.player.XY))
            {
                this.running = false;
            }
            else
            {
                this.player.ZA();
                this.running = true;
            }
        }

        private void UpdateTimer()
        {
            this.remainingSeconds = this.player.OA();
            // Comparing with the last reading calls IZ once when the timer reaches 0 rather than
            // every frame; while player.CP is true the reading is not stored, so it is seen again
            // later.
            if ((this.remainingSeconds != this.lastRemainingSeconds) && !this.player.CP)
            {
                if (this.remainingSeconds <= 0)
                {
                    this.player.IZ(1, 0L);
                }
                this.lastRemainingSeconds = this.remainingSeconds;
            }
        }

        public void ScheduleRefillNotification()
        {
            // Only schedules when HO.PO(XY) holds and UY is 3 or less.
            if (this.config.CO.HO.PO(this.player.XY) && (this.player.UY <= 3))
            {
                string str = "notifications.energyrefill";
                TUO message = new TUO(str);
                long secondsUntilFull = this.GetSecondsUntilFull();
                this.notifications.AO(message, secondsUntilFull);
            }
        }

        private long GetSecondsUntilFull()
        {
            QJO energyPack = this.config.CO.HO;
            int missing = energyPack.CO - this.player.UY;
            // Example: CO 5, UY 2, OA() 120 and OO 300 give 3 missing and 120 + 2 * 300 = 720
            // seconds.
            return this.player.OA() + ((missing - 1) * energyPack.OO);
        }

        private void SetPlayer(NMO value)
        {
            this.player = value;
        }

        private void SetNotifications(ABO value)
        {
            this.notifications = value;
        }

        private void SetConfig(TJO value)
        {
            this.config = value;
        }
    }
}
