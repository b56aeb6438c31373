/*
 * Runtime attack modifier whose LA is the per-mil attack multiplier from an
 * AttackModifierStatusEffect, growing linearly with Level; UA shows it as text under the "attack"
 * key.
 */
namespace A
{
    using GameLogic.Battle;
    using GameLogic.Characters;
    using GameLogic.Characters.StatusEffects;
    using Support;
    using Characters.Battle.StatusEffects;

    public sealed class AttackModifierSEI : XAI
    {
        public AttackModifierSEI(AttackModifierStatusEffect definition, int level, int turnsDuration)
            : base(definition, level, turnsDuration)
        {

        }

        public int LA
        {
            get
            {
                AttackModifierStatusEffect definition = (AttackModifierStatusEffect)this.definition;
                // At Level 1 only AttackMultiplierPerMil counts; e.g. 1100 base with 50 per level
                // at Level 4 gives 1100 + 150 = 1250.
                return definition.AttackMultiplierPerMil + definition.AttackMultiplierIncrementPerLevelPerMil * (this.Level - 1);
            }
        }

        public override string UA(string parameter)
        {
            if (parameter == "attack")
            {
                return FormatUtils.ConvertMultiplierToPercentageString(LA);
            }

            return base.UA(parameter);
        }
    }
}
