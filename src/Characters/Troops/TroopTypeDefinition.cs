/*
 * JSON entry pairing a Key string with a TroopState held in TroopDefinition.
 */
namespace Characters.Troops
{
    using A;
    using GameLogicSupport.Json;

    public sealed class TroopTypeDefinition
    {
        [Json]
        public string Key;
        [Json]
        public TroopState TroopDefinition;
    }
}
