namespace A
{
    /// <summary>
    /// Attack modifier: a multiplier per mil on attack.
    /// </summary>
    public sealed class CKI : XAI
    {
        public CKI(OAI definition, int level, int turnsDuration)
            : base(definition, level, turnsDuration)
        {
        }

        public int LA
        {
            get { return definition.EA(Level); }
        }
    }
}
