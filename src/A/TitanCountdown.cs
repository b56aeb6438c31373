/*
 * Shows a label and a timer text for the next titan. FA stores the titan, sets the label and shows
 * the timer. IA switches the label and hides the timer. AA is true once a stored titan's UA is
 * zero or below.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
    public sealed class TitanCountdown : MonoBehaviour
    {
        [UsedImplicitlyAttribute]
        [SerializeField]
        private AYA I;
        [UsedImplicitlyAttribute]
        [SerializeField]
        private AYA Z;
        private RHA _nextTitan;

        public bool AA
        {
            // False until FA has run, because _nextTitan starts null.
            get { return _nextTitan != null && _nextTitan.UA <= 0L; }
        }

        public void FA(RHA nextTitan)
        {
            _nextTitan = nextTitan;
            Z.VF(EQF.RA("titan.nexttitan.time"));
            I.VF((TNF)_nextTitan, 2);
            I.gameObject.SetActive(true);
        }
        /// <summary>
        /// Hides the timer text only. AA still reflects the last titan passed to
        /// FA.
        /// </summary>
        public void IA()
        {
            Z.VF(EQF.RA("titan.nexttitan.soon"));
            I.gameObject.SetActive(false);
        }
    }
}
