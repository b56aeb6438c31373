using GameLogic;

namespace A
{
    /// <summary>
    /// The player reached a new xp level: the level and the configs of the old and new levels.
    /// </summary>
    public sealed class AEI : GNF
    {
        public readonly int XA;
        public readonly XpLevelConfig LA;
        public readonly XpLevelConfig QA;

        public AEI(int xpLevel, XpLevelConfig previous, XpLevelConfig next)
        {
            XA = xpLevel;
            LA = previous;
            QA = next;
        }

        public override GameProgressEventType VA => GameProgressEventType.LevelUp;
    }
}
