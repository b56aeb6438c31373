/*
 * Tracks a timed boost from one saved activation time. The active window lasts boost.I after that
 * time, and the cooldown ends boost.OO later still, both measured against player.NA(). Awake gives
 * JZY.ZO setters for TJO and NMO, plus OnDependenciesReady as a callback. That callback starts a
 * coroutine that waits until player.DA and ServerTimeSynced are true, loads the saved time from
 * PlayerPrefs, sets initialized and passes the Ready handlers to JYY.Z. Until then the seconds
 * properties return 0 and the flag properties return false.
 */
namespace A
{
    using JetBrains.Annotations;
    using System;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using UnityEngine;

    public sealed class BoostManager : MonoBehaviour
    {
        /// <summary>
        /// Gates the public properties and Activate; only WaitForInitialization sets it true, and
        /// Reset clears it.
        /// </summary>
        private bool initialized;
        private TJO config;
        public static string Tag;
        /// <summary>
        /// Value of player.NA() at the last Activate, restored by Load and zeroed by Reset.
        /// </summary>
        private long activationTime;
        private NMO player;
        private Action ready;

        public event Action Ready
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.ready = (Action) Delegate.Combine(this.ready, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.ready = (Action) Delegate.Remove(this.ready, value);
            }
        }

        public int RemainingActiveSeconds
        {
            get
            {
                if (this.initialized)
                {
                    return this.GetRemainingActiveSeconds();
                }
                return 0;
            }
        }

        public int RemainingCooldownSeconds
        {
            get
            {
                if (this.initialized)
                {
                    return this.GetRemainingCooldownSeconds();
                }
                return 0;
            }
        }

        public bool IsUnlocked
        {
            get
            {
                if (!this.initialized)
                {
                    return false;
                }
                GJO boost = this.config.CO.UO;
                // Unlocked needs the config flag boost.Z and player.XY at least boost.CO.
                return boost.Z && (this.player.XY >= boost.CO);
            }
        }

        public bool CanActivate
        {
            get
            {
                if (!this.initialized)
                {
                    return false;
                }
                // Energy only matters when HO.PO(XY) is true; then player.UY must be above 0.
                bool energyEnabled = this.config.CO.HO.PO(this.player.XY);
                bool hasEnergy = !energyEnabled || (this.player.UY > 0);
                // DBO.OO allows activation outright; otherwise it is allowed only while the boost
                // is already running.
                bool allowed = DBO.OO || (this.RemainingActiveSeconds > 0);
                return ((this.initialized && this.IsUnlocked) && hasEnergy) && allowed;
            }
        }

        public bool IsActive
        {
            get
            {
                return (this.RemainingActiveSeconds > 0);
            }
        }

        public bool IsCooldownOver
        {
            get
            {
                // Also true before initialization, since the remaining seconds read 0 then.
                return (this.RemainingCooldownSeconds <= 0);
            }
        }

        [UsedImplicitly]
        private void Awake()
        {
            JZY.ZO<BoostManager>(this, new Action(this.OnDependenciesReady), new XZY[] { XZY.ZO<TJO>(new Action<TJO>(this.SetConfig)), XZY.ZO<NMO>(new Action<NMO>(this.SetPlayer)) });
        }

        private void SetConfig(TJO value)
        {
            this.config = value;
        }

        private void Load()
        {
            string json = PlayerPrefs.GetString("boostJson");
            DZY dzy = new DZY(json, -2, false, false);
            // When dzy.YY is set, nothing is read and activationTime keeps its current value.
            if (dzy.YY)
            {
                return;
            }
            dzy.WY(ref this.activationTime, "boostActivationTime", null);
        }

        public void Save()
        {
            DZY dzy = new DZY();
            dzy.DY("boostActivationTime", this.activationTime);
            string str = dzy.ToString();
            PlayerPrefs.SetString("boostJson", str);
        }

        private void OnDependenciesReady()
        {
            // Stopping first keeps a repeated callback from running two waits at once.
            base.StopAllCoroutines();
            base.StartCoroutine(this.WaitForInitialization());
        }

        private IEnumerator WaitForInitialization()
        {
            while (!this.player.DA || !this.player.ServerTimeSynced)
            {
                yield return null;
            }
            this.Load();
            this.initialized = true;
            JYY.Z(this.ready);
        }

        public void Reset()
        {
            // The zeroed time is saved before the wait restarts, so the next Load reads 0.
            this.activationTime = 0L;
            this.Save();
            this.initialized = false;
            base.StopAllCoroutines();
            base.StartCoroutine(this.WaitForInitialization());
        }

        public void Activate()
        {
            if (this.initialized)
            {
                // Sets the start to now and calls player.XN with "Boost"; CanActivate is not
                // consulted here.
                this.activationTime = this.player.NA();
                this.player.XN("Boost");
            }
        }

        private int GetRemainingActiveSeconds()
        {
            GJO boost = this.config.CO.UO;
            // Example: activationTime 1000, boost.I 300 and NA() 1200 give end 1300 and 100
            // seconds left; past the end the difference goes negative and clamps to 0.
            long endTime = this.activationTime + boost.I;
            return Mathf.Max((int) (endTime - this.player.NA()), 0);
        }

        private int GetRemainingCooldownSeconds()
        {
            GJO boost = this.config.CO.UO;
            // The cooldown counts from activation, so it includes the active window: with boost.OO
            // 600 the example above ends at 1900, leaving 700.
            long endTime = (this.activationTime + boost.I) + boost.OO;
            return Mathf.Max((int) (endTime - this.player.NA()), 0);
        }

        private void SetPlayer(NMO value)
        {
            this.player = value;
        }
    }
}
