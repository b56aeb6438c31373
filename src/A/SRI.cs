using GameLogicSupport.Json;
using JetBrains.Annotations;

namespace A
{
    /// <summary>
    /// A leaderboard row of titan damage: the player and the damage done.
    /// </summary>
    public sealed class SRI
    {
        [Json] public VNF PlayerData;
        [Json] public int Damage;

        [UsedImplicitly]
        public SRI()
        {
        }
    }
}
