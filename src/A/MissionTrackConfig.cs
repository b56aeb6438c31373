using System.Collections.Generic;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// A chain of missions done one after another.
    /// </summary>
    public sealed class MissionTrackConfig
    {
        [Json] public string Id;
        [Json] public List<MissionDefinition> Missions;
    }
}
