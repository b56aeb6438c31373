using GameLogic;

namespace A
{
    /// <summary>
    /// Mission event: the player's food, iron or recruits changed by Amount (negative when spent).
    /// IsFromAccumulation marks an amount collected from a building's production.
    /// </summary>
    public sealed class ResourceMissionEvent
    {
        public readonly ResourceType Type;
        public readonly int Amount;
        public readonly bool IsFromAccumulation;

        public ResourceMissionEvent(ResourceType type, int amount, bool isFromAccumulation = false)
        {
            Type = type;
            Amount = amount;
            IsFromAccumulation = isFromAccumulation;
        }
    }
}
