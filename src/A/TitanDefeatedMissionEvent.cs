using GameLogic.Battle;

namespace A
{
    /// <summary>
    /// Mission event: a titan of the element was defeated (not escaped).
    /// </summary>
    public sealed class TitanDefeatedMissionEvent
    {
        public readonly ElementType ElementType;

        public TitanDefeatedMissionEvent(ElementType elementType)
        {
            ElementType = elementType;
        }
    }
}
