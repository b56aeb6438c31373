/*
 * Runtime crit modifier exposing PA, the per-mil crit increment from a CritModifierStatusEffect
 * that rises linearly with Level; UA formats it under the "crit" key.
 */
namespace A
{
    using GameLogic.Battle;
    using GameLogic.Characters;
    using GameLogic.Characters.StatusEffects;
    using Support;
    using Characters.Battle.StatusEffects;

    public sealed class CritModifierSEI : XAI
    {
        public CritModifierSEI(CritModifierStatusEffect definition, int level, int turnsDuration)
            : base(definition, level, turnsDuration)
        {
        }

        public int PA
        {
            get
            {
                CritModifierStatusEffect definition = (CritModifierStatusEffect)this.definition;
                // The per-level field here is IncrementPerLevelPerMil; e.g. 30 base with 10 per
                // level at Level 2 gives 40.
                return definition.CritIncrementPerMil + definition.IncrementPerLevelPerMil * (this.Level - 1);
            }
        }

        public override string UA(string parameter)
        {
            switch (parameter)
            {
                case "crit":
                    return FormatUtils.ConvertMillimilsToPercentageString(this.PA);
                default:
                    return base.UA(parameter);
            }
        }
    }
}
