/*
 * JSON-loaded element barrier definition: a per-mil defense multiplier, its per-level step, and
 * the StrongAgainst element, which ElementBarrierSEI exposes as FF. StatusEffect reports
 * ElementBarrier.
 */
namespace Characters.Battle.StatusEffects
{
    using A;
    using GameLogic.Battle;
    using GameLogic.Characters.StatusEffects;
    using GameLogicSupport.Json;

    public sealed class ElementBarrierStatusEffect : OAI
    {
        [Json]
        public int DefenseMultiplierPerMil;
        [Json]
        public int DefenseMultiplierIncrementPerLevelPerMil;
        [Json]
        public ElementType StrongAgainst;

        public override StatusEffectType StatusEffect
        {
            get
            {
                return StatusEffectType.ElementBarrier;
            }
        }
    }
}
