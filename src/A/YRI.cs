using GameLogicSupport.Json;
using JetBrains.Annotations;

namespace A
{
    /// <summary>
    /// A player's total damage to a titan.
    /// </summary>
    public sealed class YRI
    {
        [Json] public string PlayerId;
        [Json] public int Damage;

        [UsedImplicitly]
        public YRI()
        {
        }

        public YRI(string playerId, int damage)
        {
            PlayerId = playerId;
            Damage = damage;
        }
    }
}
