namespace A
{
    /// <summary>
    /// Accuracy modifier: per mil added to accuracy.
    /// </summary>
    public sealed class JKI : XAI
    {
        public JKI(OAI definition, int level, int turnsDuration)
            : base(definition, level, turnsDuration)
        {
        }

        public int XA
        {
            get { return definition.EA(Level); }
        }
    }
}
