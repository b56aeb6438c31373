namespace A
{
    /// <summary>
    /// One participant's round: who, with which character, their time (0 while none) and prize.
    /// </summary>
    public sealed class TournamentResult
    {
        public string Name;
        public string Nickname;
        public int Level;
        public string CharacterName;
        public bool CharacterIsUnlocked;
        public float Time;
        public bool IsOwned;
        public int Prize;
    }
}
