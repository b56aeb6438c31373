using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// Refill rate of a timed resource: one unit every ProductionSecondsPerUnit seconds. It must be
    /// positive, as it divides.
    /// </summary>
    public sealed class TimedResourceConfig
    {
        [Json] public int ProductionSecondsPerUnit;
    }
}
