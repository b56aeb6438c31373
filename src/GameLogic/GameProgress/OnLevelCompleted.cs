/*
 * Progress event that names the completed level; MapState.LevelCompleted raises it through the
 * user right after moving the current level on.
 */
using GameLogic.Map;
using JetBrains.Annotations;

namespace GameLogic.GameProgress
{
    [PublicAPI]
    public sealed class OnLevelCompleted : A.GNF
    {
        public readonly LevelId LevelId;

        public OnLevelCompleted(LevelId levelId)
        {
            LevelId = levelId;
        }

        public override GameProgressEventType VA
        {
            get { return GameProgressEventType.LevelCompleted; }
        }
    }
}
