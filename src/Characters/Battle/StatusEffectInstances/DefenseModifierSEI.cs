/*
 * Runtime defense modifier. KF is the per-mil defense multiplier from a
 * DefenseModifierStatusEffect, linear in Level, and UA formats it under "defense" with the
 * multiplier conversion.
 */
namespace A
{
    using GameLogic.Battle;
    using GameLogic.Characters;
    using GameLogic.Characters.StatusEffects;
    using Support;
    using Characters.Battle.StatusEffects;

    public sealed class DefenseModifierSEI : XAI
    {
        public DefenseModifierSEI(DefenseModifierStatusEffect definition, int level, int turnsDuration)
            : base(definition, level, turnsDuration)
        {

        }

        public int KF
        {
            get
            {
                DefenseModifierStatusEffect definition = (DefenseModifierStatusEffect)this.definition;
                // Level 1 returns the base; 1200 base with 100 per level at Level 3 gives 1400.
                return definition.DefenseMultiplierPerMil + definition.DefenseMultiplierPerLevelPerMil * (this.Level - 1);
            }
        }

        public override string UA(string parameter)
        {
            if (parameter == "defense")
            {
                return FormatUtils.ConvertMultiplierToPercentageString(this.KF);
            }

            return base.UA(parameter);
        }
    }
}
