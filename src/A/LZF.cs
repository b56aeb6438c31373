using System.Collections.Generic;

namespace A
{
    /// <summary>
    /// One change on a unit during an action, numbered by the step that made it. The target's
    /// health and mana are read when the change is made, so the view can show them later in
    /// order.
    /// </summary>
    public abstract class LZF
    {
        public readonly int I;
        public readonly RVF Z;
        public readonly int KA;
        public readonly int RA;
        public readonly int AA;
        public readonly int QA;
        public bool IA;
        public bool HA;
        public bool GA;
        public bool JA;
        public bool EA;
        public List<TBF> CA = new List<TBF>();

        protected LZF(int step, RVF target, int healthAmount, int manaAmount, bool critical, bool strongElement, bool weakElement, bool missed)
        {
            I = step;
            Z = target;
            KA = healthAmount;
            RA = manaAmount;
            IA = critical;
            HA = strongElement;
            GA = weakElement;
            JA = missed;
            AA = target.CurrentMana;
            QA = target.CurrentHealth;
        }
    }
}
