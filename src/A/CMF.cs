using GameLogic.Characters;

namespace A
{
    /// <summary>
    /// Side helpers for specials, which are written from the heroes' side.
    /// </summary>
    public static class CMF
    {
        /// <summary>
        /// Swaps heroes and enemies; Both and Board stay as they are.
        /// </summary>
        public static SideAffectedType I(SideAffectedType side)
        {
            switch (side)
            {
                case SideAffectedType.Heroes:
                    return SideAffectedType.Enemies;
                case SideAffectedType.Enemies:
                    return SideAffectedType.Heroes;
                default:
                    return side;
            }
        }
    }
}
