using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// Profile settings of the logic config.
    /// </summary>
    public sealed class BJI
    {
        [Json] public MDF RenameCost;
        [Json] public int FreeRenames;
        [Json] public int MaxBlockedPlayers;
    }
}
