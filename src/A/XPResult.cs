namespace A
{
    /// <summary>
    /// The player's result of a race: the rank reached.
    /// </summary>
    public sealed class XPResult
    {
        public int Rank;
    }
}
