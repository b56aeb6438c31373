namespace Characters.Battle.StatusEffectInstances
{
    using GameLogic.Battle;
    using GameLogic.Characters;
    using GameLogic.Characters.StatusEffects;
    using GameLogic.Expressions;
    using Characters.Battle.StatusEffects;

    /// <summary>
    /// Runtime paralyze that adds no values of its own. Description keys go to the base class.
    /// </summary>
    public sealed class ParalyzeSEI : TimeBasedStatusEffectInstance
    {
        public ParalyzeSEI(ParalyzeStatusEffect definition, int level, int turnsDuration)
            : base(definition, level, turnsDuration)
        {
        }
    }
}
