/*
 * Runtime accuracy modifier built from an AccuracyModifierStatusEffect definition, a level and a
 * turn count, all passed to the XAI base. XA derives the per-mil accuracy increment, and UA
 * formats it for the "accuracy" key.
 */
namespace A
{
    using GameLogic.Battle;
    using GameLogic.Characters;
    using GameLogic.Characters.StatusEffects;
    using Support;
    using Characters.Battle.StatusEffects;

    public sealed class AccuracyModifierSEI : XAI
    {
        public AccuracyModifierSEI(AccuracyModifierStatusEffect definition, int level, int turnsDuration)
            : base(definition, level, turnsDuration)
        {

        }

        public int XA
        {
            get
            {
                AccuracyModifierStatusEffect definition = (AccuracyModifierStatusEffect)this.definition;
                // Level 1 yields the base increment alone; e.g. 50 base with 10 per level at Level
                // 3 gives 50 + 10 * 2 = 70.
                return definition.AccuracyIncrementPerMil + definition.AccuracyIncrementPerLevelPerMil * (this.Level - 1);
            }
        }

        public override string UA(string parameter)
        {
            if (parameter == "accuracy")
            {
                return FormatUtils.ConvertMillimilsToPercentageString(XA);
            }

            return base.UA(parameter);
        }
    }
}
