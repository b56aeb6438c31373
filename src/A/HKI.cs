namespace A
{
    /// <summary>
    /// Berserk: attack grows with every hit taken, up to MaxNumberOfHits; the level scales the
    /// whole value. For example 1000 with 100 per hit, 3 hits and level 2 at 100 gives
    /// 1300 x 1100 / 1000 = 1430.
    /// </summary>
    public sealed class HKI : XAI
    {
        public HKI(OAI definition, int level, int turnsDuration)
            : base(definition, level, turnsDuration)
        {
        }

        /// <summary>
        /// Hits taken since the effect started.
        /// </summary>
        public int I;

        public int LA
        {
            get { return (definition.ValuePerMil + definition.ValuePerHitPerMil * System.Math.Min(definition.MaxNumberOfHits, I)) * (1000 + definition.ValuePerLevelPerMil * (Level - 1)) / 1000; }
        }
    }
}
