/*
 * JSON-loaded berserk definition: a per-mil attack multiplier, an increment added per counted hit
 * up to MaxNumberOfHits, and a per-level scale that BerserkSEI applies to the whole sum.
 * StatusEffect reports Berserk.
 */
namespace Characters.Battle.StatusEffects
{
    using A;
    using GameLogic.Battle;
    using GameLogic.Characters;
    using GameLogic.Characters.StatusEffects;
    using GameLogicSupport.Json;

    public sealed class BerserkStatusEffect : OAI
    {
        [Json]
        public int AttackMultiplierPerMil;
        [Json]
        public int AttackMultiplierIncrementPerHitPerMil;
        [Json]
        public int MaxNumberOfHits;
        [Json]
        public int AttackMultiplierPerLevelPerMil;

        public override StatusEffectType StatusEffect
        {
            get
            {
                return StatusEffectType.Berserk;
            }
        }
    }
}
