namespace A
{
    /// <summary>
    /// A chat message: its channel (I), the sender's name (FA), id (AA) and avatar (JA), the text
    /// (EA), when it was sent (KA), its kind (Z), the id it concerns for join requests (IA) and
    /// whether the sender is a developer (CA).
    /// </summary>
    public sealed class OFF
    {
        public ChatChannel I;
        public string FA;
        public string AA;
        public string JA;
        public EQF EA;
        public long KA;
        public ChatMessageType Z;
        public string IA;
        public bool CA;
    }
}
