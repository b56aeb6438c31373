namespace A
{
    /// <summary>
    /// Tells the missions that a campaign battle started.
    /// </summary>
    public sealed class BII
    {
    }
}
