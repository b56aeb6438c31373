namespace A
{
    /// <summary>
    /// The race session the player took part in.
    /// </summary>
    public sealed class PlayerSessionData
    {
        public SessionType SessionType;
    }
}
