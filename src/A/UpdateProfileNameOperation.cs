using GameLogic;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// Sets the player's name.
    /// </summary>
    public sealed class UpdateProfileNameOperation : DNF
    {
        [Json] public string Name;

        public override OperationType OperationType => OperationType.UpdateProfileName;
    }
}
