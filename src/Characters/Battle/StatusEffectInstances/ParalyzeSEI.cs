/*
 * Carries a ParalyzeStatusEffect, a level and a turn count to the XAI base and adds no members of
 * its own.
 */
namespace Characters.Battle.StatusEffectInstances
{
    using A;
    using GameLogic.Battle;
    using GameLogic.Characters;
    using GameLogic.Characters.StatusEffects;
    using Characters.Battle.StatusEffects;

    public sealed class ParalyzeSEI : XAI
    {
        public ParalyzeSEI(ParalyzeStatusEffect definition, int level, int turnsDuration)
            : base(definition, level, turnsDuration)
        {
        }
    }
}
