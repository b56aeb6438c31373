using GameLogic.Battle;
using GameLogic.Characters;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// A character's config: element, base stats and their growth per level.
    /// </summary>
    public abstract class MBF
    {
        [Json]
        public string Id;

        [Json]
        public ElementType Element;

        [Json]
        public ManaSpeedType ManaSpeed;

        [Json]
        public int Health;

        [Json]
        public int Attack;

        [Json]
        public int Defense;

        [Json]
        public int HealthPerLevel;

        [Json]
        public int AttackPerLevel;

        [Json]
        public int DefensePerLevel;

        [Json]
        public int AccuracyPerMil;

        [Json]
        public int CriticalChancePerMil;

        [Json]
        public int DodgePerMil;

        protected MBF()
        {
        }

        /// <summary>
        /// A config with the same element, stats and growth as the source.
        /// </summary>
        protected MBF(MBF source)
        {
            Id = source.Id;
            Element = source.Element;
            ManaSpeed = source.ManaSpeed;
            Health = source.Health;
            Attack = source.Attack;
            Defense = source.Defense;
            HealthPerLevel = source.HealthPerLevel;
            AttackPerLevel = source.AttackPerLevel;
            DefensePerLevel = source.DefensePerLevel;
            AccuracyPerMil = source.AccuracyPerMil;
            CriticalChancePerMil = source.CriticalChancePerMil;
            DodgePerMil = source.DodgePerMil;
        }

        /// <summary>
        /// True for heroes.
        /// </summary>
        public abstract bool KA { get; }

        /// <summary>
        /// The rarity the level-up tables are read for.
        /// </summary>
        public abstract int AA();

        public int IA(CharacterStat stat, KMF progress, AMF levelUp)
        {
            return JA(stat, progress.Level, progress.AscensionLevel, levelUp);
        }

        /// <summary>
        /// Stat at a level of an ascension. Levels of earlier ascensions carry over, so the growth
        /// counts every level the character has gained.
        /// </summary>
        public int JA(CharacterStat stat, int level, int ascensionLevel, AMF levelUp)
        {
            var levelsGained = level - 1;
            for (var ascension = 1; ascension < ascensionLevel; ascension++)
            {
                levelsGained += levelUp.KA(AA(), ascension).MaxLevel;
            }
            switch (stat)
            {
                case CharacterStat.Health:
                    return Health + HealthPerLevel * levelsGained;
                case CharacterStat.Attack:
                    return Attack + AttackPerLevel * levelsGained;
                case CharacterStat.Defense:
                    return Defense + DefensePerLevel * levelsGained;
                default:
                    return CriticalChancePerMil;
            }
        }

        public int FA(BattleConfiguration constants)
        {
            switch (ManaSpeed)
            {
                case ManaSpeedType.Slow:
                    return constants.SlowMaxMana;
                case ManaSpeedType.Average:
                    return constants.AverageMaxMana;
                default:
                    return constants.FastMaxMana;
            }
        }
    }
}
