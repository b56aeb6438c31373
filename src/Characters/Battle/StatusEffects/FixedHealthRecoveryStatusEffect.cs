namespace Characters.Battle.StatusEffects
{
    using GameLogic.Battle;
    using GameLogic.Characters.StatusEffects;
    using GameLogic.Expressions;
    using GameLogicSupport.Json;

    /// <summary>
    /// Flat healing per turn, plus a flat increment per level above 1.
    /// </summary>
    public sealed class FixedHealthRecoveryStatusEffect : TimeBasedStatusEffect
    {
        [Json]
        public int HealthPoints;
        [Json]
        public int HealthPointsIncementPerLevel;

        public override StatusEffectType StatusEffect
        {
            get
            {
                return StatusEffectType.FixedHealthRecovery;
            }
        }
    }
}
