/*
 * Wraps one special-skill config record together with the unit's skill level, base attack and
 * status effect list, and exposes the config's fields as read-only properties. Only RA and QA
 * compute anything. RA scales the per-mil multiplier by level. QA turns RA, mana, drain, turns and
 * level into strings for description placeholders, and scales damage by the base attack.
 */
using System.Collections.Generic;
using GameLogic.Battle;
using GameLogic.Characters;
using GameLogic.Characters.StatusEffects;

namespace A
{
    /// <summary>
    /// A unit's special skill at its level: what it does, to whom, and the status effects it
    /// leaves.
    /// </summary>
    public sealed class EMF
    {
        /// <summary>
        /// This is the config record that every forwarding property reads; it is set once in the
        /// constructor.
        /// </summary>
        private readonly JMF data;
        /// <summary>
        /// Only QA reads this value, to turn the per-mil multiplier into a damage number.
        /// </summary>
        private readonly int baseAttack;

        public EMF(JMF data, List<OAI> statusEffects, int level, int baseAttack)
        {
            this.data = data;
            this.baseAttack = baseAttack;
            Z = statusEffects;
            Level = level;
        }

        public readonly List<OAI> Z;

        public readonly int Level;

        public string IA
        {
            get { return data.Id; }
        }

        public HealthEffectType CA
        {
            get { return data.HealthEffect; }
        }

        public TargetType EA
        {
            get { return data.TypeOfTarget; }
        }

        public SideAffectedType JA
        {
            get { return data.SideAffected; }
        }

        public ElementType HA
        {
            get { return data.TargetElement; }
        }

        public BuffType WA
        {
            get { return data.BuffToRemove; }
        }

        public SideAffectedType TA
        {
            get { return data.BuffRemovalSide; }
        }

        public TargetType UA
        {
            get { return data.BuffRemovalTarget; }
        }

        public SideAffectedType OA
        {
            get { return data.StatusEffectsSide; }
        }

        public TargetType XA
        {
            get { return data.StatusEffectsTarget; }
        }

        /// <summary>
        /// Strength per mil at this level; for example 1500 with 100 per level gives 1700 at
        /// level 3.
        /// </summary>
        public int RA
        {
            // Level 1 gives the base multiplier unchanged, because the increment is scaled by
            // Level - 1.
            get { return data.MultiplierPerMil + data.MultiplierIncrementPerLevelPerMil * (Level - 1); }
        }

        public int YA
        {
            get { return data.ManaPerMil; }
        }

        public ElementType GA
        {
            get { return data.StrongAttackElement; }
        }

        public int SA
        {
            get { return data.DrainPerMil; }
        }

        public int LA
        {
            get { return data.StatusEffectTurns; }
        }

        /// <summary>
        /// Values for the special's description text.
        /// </summary>
        public string QA(string key)
        {
            // An unknown key is returned unchanged, so a placeholder without a value shows its own
            // name.
            switch (key)
            {
                case "damage":
                    // Integer math truncates here: a base attack of 205 with RA 1700 gives 348500
                    // / 1000 = 348.
                    return (baseAttack * RA / 1000).ToString("D");
                case "heal":
                case "multiplier":
                    // Dividing by ten turns per mil into a truncated percent, so 1255 shows as
                    // 125%. Heal and multiplier show the same value.
                    return (RA / 10).ToString("D") + "%";
                case "mana":
                    return (YA / 10).ToString("D") + "%";
                case "drain":
                    return (SA / 10).ToString("D") + "%";
                case "turns":
                    return LA.ToString("D");
                case "level":
                    return Level.ToString("D");
                default:
                    return key;
            }
        }
    }
}
