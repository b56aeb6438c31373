namespace A
{
    /// <summary>
    /// Tells the missions that a titan battle started.
    /// </summary>
    public sealed class FJI
    {
    }
}
