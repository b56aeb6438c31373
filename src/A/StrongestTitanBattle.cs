using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// The strongest titan the player has defeated, by its maximum health.
    /// </summary>
    public sealed class StrongestTitanBattle
    {
        [Json] public string EnemyId;
        [Json] public int Stars;
        [Json] public int MaxHealth;
    }
}
