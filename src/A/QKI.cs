namespace A
{
    /// <summary>
    /// Damage deflection: the per-mil part of damage taken that goes back to the attackers.
    /// </summary>
    public sealed class QKI : XAI
    {
        public QKI(OAI definition, int level, int turnsDuration)
            : base(definition, level, turnsDuration)
        {
        }

        public int MA
        {
            get { return definition.EA(Level); }
        }
    }
}
