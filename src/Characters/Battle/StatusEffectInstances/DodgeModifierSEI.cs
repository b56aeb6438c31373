/*
 * Runtime dodge modifier. AF is the per-mil dodge increment from a DodgeModifierStatusEffect,
 * rising linearly with Level, and UA formats it for the "dodge" key.
 */
namespace A
{
    using GameLogic.Battle;
    using GameLogic.Characters;
    using GameLogic.Characters.StatusEffects;
    using Support;
    using Characters.Battle.StatusEffects;

    public sealed class DodgeModifierSEI : XAI
    {
        public DodgeModifierSEI(DodgeModifierStatusEffect definition, int level, int turnsDuration)
            : base(definition, level, turnsDuration)
        {
        }

        public int AF
        {
            get
            {
                DodgeModifierStatusEffect definition = (DodgeModifierStatusEffect)this.definition;
                // E.g. 40 base with 20 per level at Level 2 gives 60; other keys go to base.UA.
                return definition.DodgeIncrementPerMil + definition.DodgeIncrementPerLevelPerMil * (this.Level - 1);
            }
        }

        public override string UA(string parameter)
        {
            if (parameter == "dodge")
            {
                return FormatUtils.ConvertMillimilsToPercentageString(this.AF);
            }

            return base.UA(parameter);
        }
    }
}
