namespace A
{
    #region Using Directives

    using UnityEngine;
    using UnityEngine.UI;

    #endregion

    /// <inheritdoc />
    /// <summary>
    ///     Contains a single mission view.
    /// </summary>
    public sealed class YLD : MonoBehaviour
    {
        /// <summary>Indicates the name of the mission</summary>
        public MNN I;

        /// <summary>Indicates the mission respective award icon.</summary>
        public MNN Z;

        /// <summary>Game object hidden once the reward has been claimed.</summary>
        public GameObject FD;

        /// <summary>Indicates the current mission progress.</summary>
        public MNN DD;

        /// <summary>Indicates the mission progress goal.</summary>
        public MNN ND;

        /// <summary>Indicates the reward quantity.</summary>
        public MNN VD;

        /// <summary>Represents the claim button.</summary>
        public Button BD;

        /// <summary>Origin of the reward animation.</summary>
        public Transform ED;

        /// <summary>Game object hidden once the reward has been claimed.</summary>
        public GameObject WD;

        /// <summary>Interactive graphic component.</summary>
        public AQD YD;

        /// <summary>Game object shown once the reward has been claimed.</summary>
        public GameObject AD;

        /// <summary>Holds the default color.</summary>
        public Color TD;

        /// <summary>Holds the label default color.</summary>
        public Color XD;

        /// <summary>Holds the active card color.</summary>
        public Color MD;

        /// <summary>Holds the active label color.</summary>
        public Color OD;

        /// <summary>Holds the inactive card color.</summary>
        public Color ZD;

        /// <summary>Holds the inactive label color.</summary>
        public Color UD;

        /// <summary>Holds the icon default color.</summary>
        public Color RD;

        /// <summary>Holds the mission name color when the card is inactive.</summary>
        public Color JD;

        private bool hasProgress;

        /// <summary>
        ///     Indicates the state of this instance.
        /// </summary>
        public PHD State { get; private set; }

        /// <summary>
        ///     Sets the view attributes.
        /// </summary>
        public void SD(HHD mission, USD missions)
        {
            Z.EN(mission.FN());
            I.EN(mission.CD);
            hasProgress = mission.GD;
            if (hasProgress)
            {
                // Progress is capped at the goal, so a mission that overshoots still reads as, for
                // example, 10 of 10 rather than 12 of 10.
                DD.YN = (Mathf.Min(mission.KD(missions), mission.LD)).KN();
                ND.YN = (mission.LD).KN();
            }
            else
            {
                // Missions without progress read as 0 or 1 out of 1: zero only in state PHD.I, one
                // in every other state.
                DD.YN = mission.ED == PHD.I ? "0" : "1";
                ND.YN = "1";
            }

            VD.YN = missions.HN.ToString();
            // State is reset to a value other than the mission's state so the equality check in
            // CD does not skip the visuals when the mission's state matches the one this view
            // showed last.
            State = mission.ED == PHD.I ? PHD.FD : PHD.I;
            CD(mission.ED);
        }

        /// <summary>
        ///     Applies the visuals for the given state.
        /// </summary>
        public void CD(PHD state)
        {
            // Early exit when the state is unchanged, so repeated calls leave the visuals
            // untouched.
            if (State == state)
                return;
            State = state;
            // The claim button is shown only in state PHD.FD, which is also the only state
            // ClaimAllRoutine claims.
            BD.gameObject.SetActive(state == PHD.FD);
            var isActive = state == PHD.FD;
            var isClaimed = state == PHD.DD;
            YD.color = isActive ? MD : isClaimed ? ZD : TD;
            YD.VD = isActive ? OD : isClaimed ? UD : XD;
            // The colour chain checks claimed before active, unlike the two lines above; the
            // states are exclusive, so the order does not change the result.
            I.color = isClaimed ? JD : isActive ? Color.white : RD;
            AD.SetActive(isClaimed);
            FD.SetActive(!isClaimed);
            WD.SetActive(!isClaimed);
        }
    }
}
