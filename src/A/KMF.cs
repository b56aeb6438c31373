using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// A character's progress: level within its ascension, ascension level and special level.
    /// </summary>
    public class KMF
    {
        [Json]
        public string Id;

        [Json]
        public int Level;

        [Json]
        public int AscensionLevel;

        [Json]
        public int SpecialLevel;

        /// <summary>
        /// True when the level has reached the cap of the current ascension.
        /// </summary>
        public bool KA(MBF config, AMF levelUp)
        {
            return Level >= levelUp.KA(config.AA(), AscensionLevel).MaxLevel;
        }

        /// <summary>
        /// True when no further ascension exists for the character's rarity.
        /// </summary>
        public bool Z(MBF config, AMF levelUp)
        {
            return AscensionLevel >= levelUp.Z(config.AA());
        }

        public void I()
        {
            AscensionLevel++;
        }
    }
}
