/*
 * JSON-persisted troop record with its Id, current Level and accumulated Xp; TroopInformation
 * reads Level to compute stats.
 */
namespace A
{
    using GameLogic.Battle;
    using GameLogic.Characters;
    using GameLogicSupport.Json;

    public sealed class TroopState
    {
        [Json]
        public string Id;
        [Json]
        public int Level;
        [Json]
        public int Xp;
    }
}
