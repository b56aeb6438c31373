/*
 * An operation whose only Json field is AvatarId; its OperationType reports UpdateProfileAvatar.
 */
using GameLogic;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// Sets the player's avatar.
    /// </summary>
    public sealed class UpdateProfileAvatarOperation : OperationBase
    {
        [Json] public string AvatarId;

        public override OperationType OperationType => OperationType.UpdateProfileAvatar;
    }
}
