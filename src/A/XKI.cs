namespace A
{
    /// <summary>
    /// Crushed defense: defense falls with every hit taken, up to MaxNumberOfHits.
    /// </summary>
    public sealed class XKI : XAI
    {
        public XKI(OAI definition, int level, int turnsDuration)
            : base(definition, level, turnsDuration)
        {
        }

        /// <summary>
        /// Hits taken since the effect started.
        /// </summary>
        public int I;

        public int ZA
        {
            get { return definition.EA(Level) + definition.ValuePerHitPerMil * System.Math.Min(definition.MaxNumberOfHits, I); }
        }
    }
}
