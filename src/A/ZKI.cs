namespace A
{
    /// <summary>
    /// Dodge modifier: per mil added to dodge.
    /// </summary>
    public sealed class ZKI : XAI
    {
        public ZKI(OAI definition, int level, int turnsDuration)
            : base(definition, level, turnsDuration)
        {
        }

        public int AF
        {
            get { return definition.EA(Level); }
        }
    }
}
