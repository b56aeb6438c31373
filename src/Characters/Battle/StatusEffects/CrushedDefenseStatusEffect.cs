/*
 * JSON-loaded crushed defense definition: a per-mil defense multiplier, its per-level step, and a
 * per-hit step counted up to MaxNumberOfHits, all summed by CrushedDefenseSEI.ZA. StatusEffect
 * reports CrushedDefense.
 */
namespace Characters.Battle.StatusEffects
{
    using A;
    using GameLogic.Battle;
    using GameLogic.Characters.StatusEffects;
    using GameLogicSupport.Json;

    public sealed class CrushedDefenseStatusEffect : OAI
    {
        [Json]
        public int DefenseMultiplierPerMil;
        [Json]
        public int DefenseMultiplierIncrementPerHitPerMil;
        [Json]
        public int MaxNumberOfHits;
        [Json]
        public int DefenseMultiplierPerLevelPerMil;

        public override StatusEffectType StatusEffect
        {
            get
            {
                return StatusEffectType.CrushedDefense;
            }
        }
    }
}
