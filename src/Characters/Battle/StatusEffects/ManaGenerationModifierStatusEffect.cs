namespace Characters.Battle.StatusEffects
{
    using GameLogic.Battle;
    using GameLogic.Characters.StatusEffects;
    using GameLogic.Expressions;
    using GameLogicSupport.Json;

    /// <summary>
    /// Mana generation multiplier in per-mil, where 1000 means unchanged, with a per-level
    /// increment.
    /// </summary>
    public sealed class ManaGenerationModifierStatusEffect : TimeBasedStatusEffect
    {
        [Json]
        public int ManaGenerationMultiplierPerMil;
        [Json]
        public int ManaGenerationMultiplierIncrementPerLevelPerMil;

        public override StatusEffectType StatusEffect
        {
            get
            {
                return StatusEffectType.ManaGenerationModifier;
            }
        }
    }
}
