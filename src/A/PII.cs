namespace A
{
    /// <summary>
    /// Tells the missions that the player's heroes changed.
    /// </summary>
    public sealed class PII
    {
    }
}
