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

        /// <summary>
        /// False until a titan has been set, so a fresh countdown never reports time up.
        /// </summary>
        public bool IsTimeUp
        {
            get { return _nextTitan != null && _nextTitan.UA <= 0L; }
        }

        public void SetNextTitan(RHA nextTitan)
        {
            _nextTitan = nextTitan;
            Z.VF(EQF.RA("titan.nexttitan.time"));
            I.VF((TNF)_nextTitan, 2);
            I.gameObject.SetActive(true);
        }
        /// <summary>
        /// Hides the timer text only. IsTimeUp still reflects the last titan passed to
        /// SetNextTitan.
        /// </summary>
        public void ShowSoon()
        {
            Z.VF(EQF.RA("titan.nexttitan.soon"));
            I.gameObject.SetActive(false);
        }
    }
}
