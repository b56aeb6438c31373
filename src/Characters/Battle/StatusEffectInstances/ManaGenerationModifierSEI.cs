/*
 * Runtime mana generation modifier. EF is the per-mil multiplier from a
 * ManaGenerationModifierStatusEffect, growing linearly with Level, and UA formats it under
 * "manaregen" while passing other keys to base.UA.
 */
namespace A
{
    using GameLogic.Battle;
    using GameLogic.Characters;
    using GameLogic.Characters.StatusEffects;
    using Support;
    using Characters.Battle.StatusEffects;

    public sealed class ManaGenerationModifierSEI : XAI
    {
        public ManaGenerationModifierSEI(ManaGenerationModifierStatusEffect definition, int level, int turnsDuration)
            : base(definition, level, turnsDuration)
        {
        }

        public int EF
        {
            get
            {
                ManaGenerationModifierStatusEffect definition = (ManaGenerationModifierStatusEffect)this.definition;
                // At Level 1 only the base counts; 800 base with 50 per level at Level 5 gives 800
                // + 200 = 1000.
                return definition.ManaGenerationMultiplierPerMil + definition.ManaGenerationMultiplierIncrementPerLevelPerMil * (this.Level - 1);
            }
        }

        public override string UA(string parameter)
        {
            if (parameter == "manaregen")
            {
                return FormatUtils.ConvertMultiplierToPercentageString(this.EF);
            }

            return base.UA(parameter);
        }
    }
}
