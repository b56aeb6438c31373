namespace Characters.Battle.StatusEffectInstances
{
    using GameLogic.Battle;
    using GameLogic.Characters;
    using GameLogic.Characters.StatusEffects;
    using GameLogic.Expressions;
    using Characters.Battle.StatusEffects;

    /// <summary>
    /// Runtime mana freeze that adds no values of its own. Description keys go to the base class.
    /// </summary>
    public sealed class ManaFreezeSEI : TimeBasedStatusEffectInstance
    {
        public ManaFreezeSEI(ManaFreezeStatusEffect definition, int level, int turnsDuration)
            : base(definition, level, turnsDuration)
        {
        }
    }
}
