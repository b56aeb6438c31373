/*
 * Runtime damage deflection whose MA is a per-mil value from a DamageDeflectionStatusEffect,
 * growing linearly with Level; UA formats it with FormatUtils' signed conversion under
 * "deflection".
 */
namespace A
{
    using GameLogic.Battle;
    using GameLogic.Characters;
    using GameLogic.Characters.StatusEffects;
    using Characters.Battle.StatusEffects;

    public sealed class DamageDeflectionSEI : XAI
    {
        public DamageDeflectionSEI(DamageDeflectionStatusEffect definition, int level, int turnsDuration)
            : base(definition, level, turnsDuration)
        {

        }

        public int MA
        {
            get
            {
                DamageDeflectionStatusEffect definition = (DamageDeflectionStatusEffect)this.definition;
                // E.g. 150 base with 25 per level at Level 3 gives 200.
                return definition.DamageDeflectionPerMil + definition.DamageDeflectionPerLevelPerMil * (this.Level - 1);
            }
        }

        public override string UA(string parameter)
        {
            if (parameter == "deflection")
            {
                return FormatUtils.ConvertMillimilsToSignedPercentageString(this.MA);
            }

            return base.UA(parameter);
        }
    }
}
