/*
 * Identifies a level by province id and index within that province. It compares by value through
 * ==, != and Equals, and the hash code matches that equality. A negative index marks the position
 * past a province's last level.
 */
using System;
using GameLogicSupport.Json;
using Support;

namespace GameLogic.Map
{
    [Serializable]
    public class LevelId : IEquatable<LevelId>
    {
        public static string LevelEnded;
        public static string LevelCompleted;

        [Json]
        public string ProvinceId;

        [Json]
        public int Index;

        public LevelId()
        {
        }

        public LevelId(string provinceId, int index)
        {
            ProvinceId = provinceId;
            Index = index;
        }

        /// <summary>
        /// Index -1 marks the position after the last level. It is used once every level is done,
        /// and no LevelConfiguration has it.
        /// </summary>
        public static LevelId CreateAfterLast(string provinceId)
        {
            return new LevelId(provinceId, -1);
        }

        public bool IsAfterLast
        {
            get { return Index < 0; }
        }

        public bool Equals(LevelId other)
        {
            return EqualsImpl(this, other);
        }

        public override bool Equals(object other)
        {
            return EqualsImpl(this, other as LevelId);
        }

        /// <summary>
        /// Uses the same two fields as EqualsImpl, so equal ids hash alike; a null province adds 0.
        /// The fields are mutable, so changing an id held in a HashSet such as OwnedOutposts would
        /// break lookups.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                return ((ProvinceId != null ? ProvinceId.GetHashCode() : 0) * 397) ^ Index;
            }
        }

        /// <summary>
        /// Handles null on either side. Otherwise province and index must both match.
        /// </summary>
        public static bool EqualsImpl(LevelId level1, LevelId level2)
        {
            if (Utility.Equals(level1, level2))
            {
                return true;
            }

            if (Utility.Equals(level1, null) || Utility.Equals(level2, null))
            {
                return false;
            }

            return level1.ProvinceId == level2.ProvinceId && level1.Index == level2.Index;
        }

        /// <summary>
        /// Gives, for example, "p1/3", or "p1/-1" for an after-last id.
        /// </summary>
        public override string ToString()
        {
            return ProvinceId + "/" + Index;
        }

        public static bool operator ==(LevelId level1, LevelId level2)
        {
            return EqualsImpl(level1, level2);
        }

        public static bool operator !=(LevelId level1, LevelId level2)
        {
            return !EqualsImpl(level1, level2);
        }
    }
}
