using System.Collections.Generic;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// Places of the enemies of one wave.
    /// </summary>
    public sealed class VBF
    {
        [Json] public string Id;
        [Json] public List<BBF> EnemyPositions;
    }
}
