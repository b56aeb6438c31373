namespace A
{
    /// <summary>
    /// Energy settings of the game configuration; the refill view receives them.
    /// </summary>
    public sealed class EnergyConfig
    {
    }
}
