/*
 * Data for one action cell: label text wrapped in EQF, an icon, a click action and an optional
 * count, where null hides the count.
 */
using System;
using UnityEngine;

namespace A {
    // datastructure for the cell
    public sealed class PPA {
        public EQF I;
        public Action Z;
        public Sprite KA;
        public int? AA;

        public PPA(string text, Sprite sprite, Action onClick, int? count = null) {
            I = new EQF(text);
            Z = onClick;
            KA = sprite;
            AA = count;
        }
    }
}
