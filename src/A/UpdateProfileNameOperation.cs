/*
 * Carries a requested player name as an operation tagged UpdateProfileName.
 */
using GameLogic;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// Sets the player's name.
    /// </summary>
    public sealed class UpdateProfileNameOperation : OperationBase
    {
        /// <summary>
        /// Marked for JSON, so the new name travels in the operation's data.
        /// </summary>
        [Json] public string Name;

        /// <summary>
        /// Fixed for this class; it sets this operation apart from other OperationBase kinds.
        /// </summary>
        public override OperationType OperationType => OperationType.UpdateProfileName;
    }
}
