/*
 * Extends LZF with a health effect type, a status effect list, a string and three flags. The
 * constructor fills only SA and OA, leaves WA, TA, UA and XA at their defaults, and passes false
 * for the four base flags.
 */
using System.Collections.Generic;
using GameLogic.Characters;
using GameLogic.Characters.StatusEffects;

namespace A
{
    public sealed class TBF : LZF
    {
        public HealthEffectType SA;
        public List<StatusEffectType> WA;
        public string TA;
        public bool UA;
        public bool OA;

        public bool XA;

        public TBF(int turn, RVF targetId, HealthEffectType healthEffectType, int healthEffectAmount, int healthEffectRecoupAmount, bool isHealthEffectByTurnRemaining = false)
            : base(turn, targetId, healthEffectAmount, healthEffectRecoupAmount, false, false, false, false)
        {
            SA = healthEffectType;
            OA = isHealthEffectByTurnRemaining;
        }

        /// <summary>
        /// Builds an empty entry for a target: turn 0, effect type None and zero amounts, with the
        /// base JA flag set to true.
        /// </summary>
        public static TBF NA(RVF targetId)
        {
            return new TBF(0, targetId, HealthEffectType.None, 0, 0){JA = true};
        }
    }
}
