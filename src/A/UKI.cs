namespace A
{
    /// <summary>
    /// Critical chance modifier: per mil added to the critical chance.
    /// </summary>
    public sealed class UKI : XAI
    {
        public UKI(OAI definition, int level, int turnsDuration)
            : base(definition, level, turnsDuration)
        {
        }

        public int PA
        {
            get { return definition.EA(Level); }
        }
    }
}
