/*
 * Shows one entry with its title, a progress count and a value from the player, and switches its
 * look among the RZR states I, NR and RR. ZR fills in the text and then hands the entry's state to
 * SR, which restyles only when the state changes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace A
{
    public sealed class SNA : MonoBehaviour
    {
        public ACA I;
        public ACA Z;
        public GameObject NR;
        public ACA RR;
        public ACA AR;
        public ACA VR;
        public Button WR;
        public Transform JR;
        public GameObject OR;
        public MOY GR;
        public GameObject UR;
        public Color MR;
        public Color DR;
        public Color IR;
        public Color QR;
        public Color ER;
        public Color TR;
        public Color PR;
        public Color BR;

        private bool hasProgress;

        private RZR state;

        public RZR State
        {
            get
            {
                return state;
            }
            private set
            {
                state = value;
            }
        }

        /// <summary>
        /// State is first set to a value other than JR, so SR always reapplies the visuals.
        /// </summary>
        public void ZR(NZR data, OHR player)
        {
            Z.JA(data.AA());
            I.JA(data.HR);

            hasProgress = data.KR;
            if (hasProgress)
            {
                // Progress is capped at the target, so a current value of 7 against an NA of 5
                // shows 5 of 5.
                RR.GA = Mathf.Min(data.LR(player), data.NA).FA();
                AR.GA = data.NA.FA();
            }
            else
            {
                // Entries without progress show 0 of 1 when JR equals 0 and 1 of 1 otherwise.
                RR.GA = (data.JR == 0 ? "0" : "1");
                AR.GA = "1";
            }

            VR.GA = player.RV.ToString();

            State = data.JR == RZR.I ? RZR.NR : RZR.I;

            SR(data.JR);
        }

        public void SR(RZR newState)
        {
            if (State == newState)
            {
                return;
            }
            
            State = newState;

            WR.gameObject.SetActive(newState == RZR.NR);

            var ready = newState == RZR.NR;
            var done = newState == RZR.RR;

            // NR picks the IR and QR colors, RR picks ER and TR, and any other state picks MR and
            // DR.
            GR.color = (ready ? IR : (done ? ER : MR));
            GR.ZO = (ready ? QR : (done ? TR : DR));

            I.color = (!done ? (!ready ? PR : Color.white) : BR);

            UR.SetActive(done);
            NR.SetActive(!done);
            OR.SetActive(!done);
        }
    }
}
