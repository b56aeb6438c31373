/*
 * Controls the quick race results screen. VD stores the session data, results and race time, and
 * it must be called before ZN, which reads all three; with no session data stored, ZN fails on the
 * null reference. ZN raises BZ with sessionResults.Z before handing the time and results to the ZO
 * view.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
    public sealed class SKO : GWO
    {
        public NOY ZO;

        /// <summary>Object responsible of shifting between screens.</summary>
        private HWO screenManager;

        private JQO sessionResults;

        private float raceTime;

        private EJO gameSessionData;

        /// <summary>
        /// Event that gets fired whenever the quick race results are shown, passing the session result value to the event.
        /// </summary>
        public event Action<int> BZ;

        public EJO GameSessionData { get { return gameSessionData; } private set { gameSessionData = value; } }

        public override string UP
        {
            get { return "Results"; }
        }

        public override GameObject TP
        {
            get { return ZO.gameObject; }
        }

        public override bool QP
        {
            get { return true; }
        }

        /// <summary>
        /// Unlike the other screens in this namespace, this one has BP false and YN set to LWO.CO.
        /// </summary>
        public override bool BP
        {
            get { return false; }
        }

        public override bool ON
        {
            get { return true; }
        }

        public override LWO YN
        {
            get { return LWO.CO; }
        }

        public override bool IP
        {
            get { return true; }
        }

        public override void ZN()
        {
            SessionType sessionType = GameSessionData.SO;
            switch (sessionType)
            {
                case SessionType.Z:
                {
                    // BZ subscribers receive the result value before the view is filled and shown.
                    JYY.Z(BZ, sessionResults.Z);
                    
                    ZO.YY(this, raceTime, sessionResults);
                    
                    break;
                }
                // Any session type other than SessionType.Z throws, and the view is then not
                // activated.
                default:
                {
                    throw new Exception("Entered QuickRaceResults but sessionType was: " + GameSessionData.SO);
                }
            }

            ZO.gameObject.SetActive(true);
        }

        public override void AN()
        {
            ZO.gameObject.SetActive(false);
        }

        [UsedImplicitlyAttribute]
        private void Start()
        {
            screenManager = JZY.CO<HWO>();
        }

        public void VD(EJO gameSessionData, JQO sessionResults, float timeInSeconds)
        {
            GameSessionData = gameSessionData;
            this.sessionResults = sessionResults;
            raceTime = timeInSeconds;
        }

        /// <summary>
        /// Forwards the player count, earnings and callback to screenManager.AZ unchanged.
        /// </summary>
        public void QS(int totalPlayers, int earnings, Action callback)
        {
            screenManager.AZ(totalPlayers, earnings, callback);
        }

        public void MS()
        {
            screenManager.JY();
        }
    }
}
