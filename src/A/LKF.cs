/*
 * Holds the settings for one floating battle text: its type, value, how long it animates, and
 * whether it keeps its given position or is drawn highlighted.
 */
using UnityEngine;

namespace A {
    public sealed class LKF {
        public BattleTextType I;
        public EQF            Z;
        public float          KA;
        public int            AA;
        public bool           FA;
        public bool           IA;
        public float          JA;
        public Vector2        EA;

        /// <summary>
        /// Each argument is copied straight into its field. Left out, number is -1, position is not
        /// kept, highlight is off and step is 0.05.
        /// </summary>
        public LKF(EQF value,
            float duration,
            BattleTextType type,
            int   number        = -1,
            bool  keepPosition  = false,
            bool  highlighted   = false,
            float step          = 0.05f) {
            I  = type;
            Z  = value;
            KA = duration;
            AA = number;
            FA = keepPosition;
            IA = highlighted;
            JA = step;
        }
    }
}
