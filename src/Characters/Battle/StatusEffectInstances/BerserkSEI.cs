/*
 * Runtime berserk whose attack multiplier grows with the counter I, capped at MaxNumberOfHits, and
 * is then scaled by Level. UA reports that multiplier under "attack" and the level-scaled per-hit
 * step under "change".
 */
namespace A
{
    using GameLogic.Battle;
    using GameLogic.Characters;
    using GameLogic.Characters.StatusEffects;
    using System;
    using Characters.Battle.StatusEffects;

    /// <summary>
    /// Runtime berserk. I is public and is bumped elsewhere, and only the first
    /// MaxNumberOfHits hits count.
    /// </summary>
    public sealed class BerserkSEI : XAI
    {
        /// <summary>
        /// Starts at 0, so before any counted hit LA is the base multiplier scaled by level alone.
        /// </summary>
        public int I;

        public BerserkSEI(BerserkStatusEffect definition, int level, int turnsDuration)
            : base(definition, level, turnsDuration)
        {
        }

        public int LA
        {
            get
            {
                BerserkStatusEffect definition = (BerserkStatusEffect)this.definition;
                // The hit term is added first, then the whole sum is scaled by level in per mil
                // with truncating division: base 1000, 100 per hit, cap 5, I = 7, 50 per level,
                // Level 3 gives (1000 + 500) * 1100 / 1000 = 1650.
                return (definition.AttackMultiplierPerMil + definition.AttackMultiplierIncrementPerHitPerMil * Math.Min(definition.MaxNumberOfHits, this.I)) * (1000 + definition.AttackMultiplierPerLevelPerMil * (this.Level - 1)) / 1000;
            }
        }

        private int AttackMultiplierPerActionPerMil
        {
            get
            {
                BerserkStatusEffect definition = (BerserkStatusEffect)this.definition;
                // Applies the same level scale to a single hit step, e.g. 100 * 1100 / 1000 = 110.
                return definition.AttackMultiplierIncrementPerHitPerMil * (1000 + definition.AttackMultiplierPerLevelPerMil * (this.Level - 1)) / 1000;
            }
        }

        public override string UA(string parameter)
        {
            switch (parameter)
            {
                case "attack":
                    return FormatUtils.ConvertMultiplierToPercentageString(this.LA);
                case "change":
                    return FormatUtils.ConvertMillimilsToSignedPercentageString(this.AttackMultiplierPerActionPerMil);
                default:
                    return base.UA(parameter);
            }
        }
    }
}
