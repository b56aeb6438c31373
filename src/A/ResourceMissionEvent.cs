using GameLogic;

namespace A
{
    /// <summary>
    /// Mission event: the player's food, iron or recruits changed by Amount (negative when spent).
    /// </summary>
    public sealed class ResourceMissionEvent
    {
        public readonly ResourceType Type;
        public readonly int Amount;

        public ResourceMissionEvent(ResourceType type, int amount)
        {
            Type = type;
            Amount = amount;
        }
    }
}
