using System.Collections.Generic;
using GameLogic.Map;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// The player's way through the map: levels are completed in map order, and the current level
    /// is the first one not completed yet. Outposts taken from other players are kept by level.
    /// </summary>
    public sealed class MapState : EII
    {
        private HII _config;

        [Json] public LevelId CurrentLevelId { get; private set; }

        [Json] private List<string> _heldOutposts;

        public int CA => _heldOutposts.Count;

        public void Initialize(HNF state, bool isNew)
        {
            _config = state.Config.Map;
            if (isNew)
            {
                CurrentLevelId = _config.Levels[0].I;
                _heldOutposts = new List<string>();
            }
        }

        /// <summary>
        /// Place of the level in map order; after the last level comes the level count.
        /// </summary>
        private int Order(LevelId levelId)
        {
            return levelId.IsAfterLast ? _config.Levels.Count : _config.IA(levelId).Z;
        }

        /// <summary>
        /// A province is completed once its last level is behind the player.
        /// </summary>
        public bool JA(string provinceId)
        {
            var levels = _config.FA(provinceId).Levels;
            return FA(levels[levels.Count - 1].I);
        }

        public bool IA(LevelId levelId)
        {
            return Order(levelId) <= Order(CurrentLevelId);
        }

        public bool FA(LevelId levelId)
        {
            return Order(levelId) < Order(CurrentLevelId);
        }

        public bool EA(LevelId levelId)
        {
            return _heldOutposts.Contains(levelId.ToString());
        }

        /// <summary>
        /// Only the current level moves the player on; replaying an earlier level changes nothing.
        /// </summary>
        public void LevelCompleted(LevelId levelId)
        {
            if (!LevelId.EqualsImpl(levelId, CurrentLevelId))
            {
                return;
            }

            var next = Order(levelId) + 1;
            CurrentLevelId = next < _config.Levels.Count
                ? _config.Levels[next].I
                : LevelId.CreateAfterLast(levelId.ProvinceId);
        }

        /// <summary>
        /// An outpost won in battle is held from then on and counts as completed.
        /// </summary>
        public void OutpostTaken(LevelId levelId)
        {
            if (!EA(levelId))
            {
                _heldOutposts.Add(levelId.ToString());
            }

            LevelCompleted(levelId);
        }
    }
}
