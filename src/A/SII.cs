using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// A reward id with its weight in a weighted draw.
    /// </summary>
    public sealed class SII
    {
        [Json] public string Id;
        [Json] public int Weight;
    }
}
