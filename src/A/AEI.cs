using GameLogic;

namespace A
{
    /// <summary>
    /// The player reached a new xp level: the level and the configs of the old and new levels.
    /// </summary>
    public sealed class AEI : GNF
    {
        public readonly int XA;
        public readonly IEI LA;
        public readonly IEI QA;

        public AEI(int xpLevel, IEI previous, IEI next)
        {
            XA = xpLevel;
            LA = previous;
            QA = next;
        }

        public override GameProgressEventType VA => GameProgressEventType.LevelUp;
    }
}
