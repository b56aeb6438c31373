using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// A wanted mission: what it asks (Mission), how long it rests once done, its loot tier and
    /// whether it is a rare one.
    /// </summary>
    public sealed class YJI
    {
        [Json] public string Id;
        [Json] public MissionDefinition Mission;
        [Json] public int CooldownDuration;
        [Json] public int LootTier;
        [Json] public bool Rare;
    }
}
