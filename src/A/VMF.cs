/*
 * Json data that pairs a string key with a troop definition state.
 */
using GameLogicSupport.Json;

namespace A
{
    public sealed class VMF
    {
        [Json]
        public string Key;

        [Json]
        public TroopState TroopDefinition;
    }
}
