/*
 * Tracks the player's current level and the outposts they own. Initialize needs
 * MapConfiguration.KA to have run, since it reads level ids, LevelById and the Z positions. It
 * moves a saved position that falls past its province and drops outposts that are gone or no
 * longer qualify. LevelCompleted advances through Levels in order and raises OnLevelCompleted; FA
 * and IA answer by comparing Z positions.
 */
using System.Collections.Generic;
using GameLogic.GameProgress;
using GameLogic.Map;
using GameLogicSupport.Json;
using Support;

namespace A
{
    /// <summary>
    /// Represents progress through levels on the map.
    /// </summary>
    /// <remarks>
    /// Sequential completion of levels in order is enforced.
    /// </remarks>
    public sealed class MapState : EII
    {
        private MapConfiguration _map;
        private HNF _user;

        public MapState()
        {
        }

        [Json]
        public LevelId CurrentLevelId { get; private set; }

        [Json]
        public HashSet<LevelId> OwnedOutposts { get; private set; }

        public int CA
        {
            get { return OwnedOutposts.Count; }
        }

        public void Initialize(HNF user, bool newUser)
        {
            _user = user;
            _map = user.Config.Map;
            if (newUser)
            {
                // A new user starts at the first level in Levels.
                CurrentLevelId = _map.Levels[0].I;
                OwnedOutposts = new HashSet<LevelId>();
            }

            // Counts the contiguous run of levels in the current province and stops at the first
            // level of another province after that run.
            var provinceLevelsCount = 0;
            foreach (var level in _map.Levels)
            {
                if (level.I.ProvinceId == CurrentLevelId.ProvinceId)
                {
                    provinceLevelsCount++;
                }
                else if (provinceLevelsCount > 0)
                {
                    break;
                }
            }

            // If the saved position is past the province's end, it moves to the first level of the
            // next province. In the last province no next one exists, so CurrentLevelId becomes an
            // after-last id in that province.
            if (CurrentLevelId.IsAfterLast || CurrentLevelId.Index >= provinceLevelsCount)
            {
                var foundLevelId = false;
                var movedOn = false;
                foreach (var province in _map.Provinces.Values)
                {
                    if (foundLevelId)
                    {
                        CurrentLevelId = new LevelId(province.Id, 0);
                        movedOn = true;
                        break;
                    }

                    // Marks that the current province was passed, so the next province in
                    // Provinces order is picked. If the current province is not in Provinces,
                    // nothing changes.
                    foundLevelId |= CurrentLevelId.ProvinceId == province.Id;
                }

                if (foundLevelId && !movedOn && !CurrentLevelId.IsAfterLast)
                {
                    CurrentLevelId = LevelId.CreateAfterLast(CurrentLevelId.ProvinceId);
                }
            }

            // Outposts are collected first and removed afterwards, because removing from a HashSet
            // while enumerating it throws.
            var outpostsToRemove = new List<LevelId>();
            foreach (var outpostId in OwnedOutposts)
            {
                if (!_map.LevelById.ContainsKey(outpostId) || !_map.IA(outpostId).KA)
                {
                    outpostsToRemove.Add(outpostId);
                }
            }

            foreach (var outpostId in outpostsToRemove)
            {
                OwnedOutposts.Remove(outpostId);
            }
        }

        /// <summary>
        /// True when the level lies before the current one in Levels order. For example, current Z
        /// 5 and level Z 3 gives true. An after-last id is never passed, and every real level is
        /// passed once the current id is after-last.
        /// </summary>
        public bool FA(LevelId levelId)
        {
            if (levelId.IsAfterLast)
            {
                return false;
            }

            if (CurrentLevelId.IsAfterLast)
            {
                return true;
            }

            return _map.IA(levelId).Z < _map.IA(CurrentLevelId).Z;
        }

        /// <summary>
        /// True for the current level or any level already passed.
        /// </summary>
        public bool IA(LevelId levelId)
        {
            return levelId == CurrentLevelId || FA(levelId);
        }

        /// <summary>
        /// True when the province comes at or before the current one in Provinces order. It is
        /// false for later or unknown provinces.
        /// </summary>
        public bool JA(string provinceId)
        {
            foreach (var province in _map.Provinces.Values)
            {
                if (province.Id == provinceId)
                {
                    return true;
                }

                if (province.Id == CurrentLevelId.ProvinceId)
                {
                    break;
                }
            }

            return false;
        }

        /// <summary>
        /// Adds the outpost, then completes the level. The current position moves only if this is
        /// the current level.
        /// </summary>
        public void OutpostTaken(LevelId levelId)
        {
            OwnedOutposts.Add(levelId);
            LevelCompleted(levelId);
        }

        public void RemoveOutpost(LevelId levelId)
        {
            OwnedOutposts.Remove(levelId);
        }

        /// <summary>
        /// Does nothing for any level other than the current one. Otherwise it moves to the next
        /// entry in Levels, which may be in the next province. After the final level the current id
        /// becomes after-last in that level's province, and then the event is raised.
        /// </summary>
        public void LevelCompleted(LevelId levelId)
        {
            if (levelId == CurrentLevelId)
            {
                var levels = _map.Levels;
                var nextLevelIndex = _map.IA(CurrentLevelId).Z + 1;
                var nextLevelId = nextLevelIndex < levels.Count
                    ? levels[nextLevelIndex].I
                    : LevelId.CreateAfterLast(levelId.ProvinceId);
                CurrentLevelId = nextLevelId;

                _user.XI(new OnLevelCompleted(levelId));
            }
        }

        /// <summary>
        /// Each pass completes the current level and moves on, so the loop ends after the last
        /// level. One OnLevelCompleted event is raised per level.
        /// </summary>
        public void CompleteAllIfNeeded()
        {
            while (!CurrentLevelId.IsAfterLast)
            {
                LevelCompleted(CurrentLevelId);
            }
        }

        public bool EA(LevelId levelId)
        {
            return OwnedOutposts.Contains(levelId);
        }
    }
}
