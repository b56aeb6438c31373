/*
 * Tracks a timed boost and its cooldown, both measured against session server time and persisted
 * in PlayerPrefs under "boostJson". Awake registers with QFN for GUD and USD, whose callbacks only
 * store the loaded objects; Restart then waits each frame until the session reports UE and
 * ServerTimeSynced, loads the saved activation time, sets isReady and raises VD. Every public
 * query returns a neutral value (0 or false) until isReady is set. RD starts a boost, ZD saves it
 * and UD clears it and repeats the wait.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using JetBrains.Annotations;
using Rand = UnityEngine.Random;
using DebugUpdate = UnityEngine.MonoBehaviour;
using Math = System.Math;
using UnityEngine;
using PlayerPrefs = UnityEngine.PlayerPrefs;
using SystemInfo = UnityEngine.SystemInfo;
using Time = UnityEngine.Time;

namespace A
{
    public sealed class HPD : DebugUpdate
    {
        public static string I;

        public event Action VD;

        /// <summary>
        /// Seconds of boost remaining, or 0 before the component is ready.
        /// </summary>
        public int BD =>
            isReady ? GetBoostTimeLeft() : 0;

        public int ED =>
            isReady ? GetCooldownTimeLeft() : 0;

        public bool WD
        {
            get
            {
                if (!isReady) return false;
                var boost = config.FD.ZD;
                return boost.I && !(session.ON < boost.FD);
            }
        }

        public bool YD
        {
            get
            {
                if (!isReady) return false;
                // When config.FD.YD.BD flags the current session.ON, the boost is usable only if
                // session.ZN is positive.
                var restricted = config.FD.YD.BD(session.ON);
                var allowed = !restricted || session.ZN > 0;
                var available = ICD.DD || BD > 0;

                return isReady && WD && allowed && available;
            }
        }

        public bool AD =>
            BD > 0;

        public bool TD =>
            ED <= 0;

        private long activationTime;
        private bool isReady;
        private GUD config;
        private USD session;

        [UsedImplicitly]
        private void Awake()
        {
            QFN.VD<HPD>(this, Restart, new[] { FDN.VD<GUD>(OnConfigReady), FDN.VD<USD>(OnSessionReady) });
        }

        private void Restart()
        {
            StopAllCoroutines();
            StartCoroutine(WaitForSession());
        }

        private IEnumerator WaitForSession()
        {
            while (!session.UE || !session.ServerTimeSynced) yield return null;
            // Loading before isReady is set means VD listeners never see a stale activation time.
            LoadBoost();
            isReady = true;
            FFN.I(VD);
        }

        private void LoadBoost()
        {
            var json = new HFN(PlayerPrefs.GetString("boostJson"), -2, false, false);
            // When json.VN is true, the saved time is not read, so activationTime keeps its
            // current value.
            if (json.VN) return;
            json.UN(ref activationTime, "boostActivationTime");
        }

        public void ZD()
        {
            var json = new HFN();
            json.TN("boostActivationTime", activationTime);
            PlayerPrefs.SetString("boostJson", json.ToString());
        }

        /// <summary>
        /// After a reset, isReady stays false and queries return neutral values until the session
        /// wait finishes again.
        /// </summary>
        public void UD()
        {
            activationTime = 0;
            ZD();
            isReady = false;
            StopAllCoroutines();
            StartCoroutine(WaitForSession());
        }

        /// <summary>
        /// RD only records the start time and reports it to the session; ZD must be called for it
        /// to survive a restart.
        /// </summary>
        public void RD()
        {
            if (!isReady) return;
            activationTime = session.OE();
            session.QB("Boost");
        }

        private int GetBoostTimeLeft()
        {
            var boostEnd = activationTime + config.FD.ZD.Z;
            return Mathf.Max((int)(boostEnd - session.OE()), 0);
        }

        /// <summary>
        /// Example: activation 1000, duration Z 600, cooldown DD 3600, now 1300 gives cooldown 3900
        /// left and boost 300 left.
        /// </summary>
        private int GetCooldownTimeLeft()
        {
            var boost = config.FD.ZD;
            var cooldownEnd = activationTime + boost.Z + boost.DD;
            return Mathf.Max((int)(cooldownEnd - session.OE()), 0);
        }

        private void OnConfigReady(GUD loaded) => config = loaded;
        private void OnSessionReady(USD loaded) => session = loaded;
    }
}
