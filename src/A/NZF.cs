using System.Collections.Generic;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// A team going into battle: its heroes and, at the same index, the troop each one leads.
    /// </summary>
    public sealed class NZF
    {
        [Json] public List<TMF> HeroDefinitions;
        [Json] public List<ZMF> TroopDefinitions;

        public NZF()
        {
        }

        public NZF(List<TMF> heroDefinitions, List<ZMF> troopDefinitions)
        {
            HeroDefinitions = heroDefinitions;
            TroopDefinitions = troopDefinitions;
        }
    }
}
