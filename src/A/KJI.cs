namespace A
{
    /// <summary>
    /// Tells the missions that a PvP battle started.
    /// </summary>
    public sealed class KJI
    {
    }
}
