namespace Characters.Battle.StatusEffects
{
    using GameLogic.Battle;
    using GameLogic.Characters.StatusEffects;
    using GameLogic.Expressions;
    using GameLogicSupport.Json;

    /// <summary>
    /// Defense multiplier that applies against one element, StrongAgainst, with a per-level
    /// increment.
    /// </summary>
    public sealed class ElementBarrierStatusEffect : TimeBasedStatusEffect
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
