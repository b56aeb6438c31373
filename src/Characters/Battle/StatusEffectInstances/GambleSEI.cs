/*
 * Runtime gamble that pairs an accuracy multiplier with an attack multiplier, both taken from a
 * GambleStatusEffect. UA formats both with the multiplier conversion, under "accuracy" and
 * "attack".
 */
namespace A
{
    using GameLogic.Battle;
    using GameLogic.Characters;
    using GameLogic.Characters.StatusEffects;
    using Support;
    using Characters.Battle.StatusEffects;

    public sealed class GambleSEI : XAI
    {
        public GambleSEI(GambleStatusEffect definition, int level, int turnsDuration)
            : base(definition, level, turnsDuration)
        {
        }

        public int JF
        {
            get
            {
                GambleStatusEffect definition = (GambleStatusEffect)this.definition;
                // Accuracy has no per-level field, so JF is the same at every Level.
                return definition.AccuracyMultiplierPerMil;
            }
        }

        public int LA
        {
            get
            {
                GambleStatusEffect definition = (GambleStatusEffect)this.definition;
                // Attack does scale with Level: 1500 base with 100 per level at Level 3 gives
                // 1700.
                return definition.AttackMultiplierPerMil + definition.AttackMultiplierPerLevelPerMil * (this.Level - 1);
            }
        }

        public override string UA(string parameter)
        {
            switch (parameter)
            {
                case "attack":
                    return FormatUtils.ConvertMultiplierToPercentageString(this.LA);
                case "accuracy":
                    return FormatUtils.ConvertMultiplierToPercentageString(this.JF);
                default:
                    return base.UA(parameter);
            }
        }
    }
}
