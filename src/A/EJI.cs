namespace A
{
    /// <summary>
    /// Tells the missions that a quest battle started.
    /// </summary>
    public sealed class EJI
    {
    }
}
