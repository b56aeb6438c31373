using GameLogic.Characters;

namespace A
{
    /// <summary>
    /// A troop in battle: its config and its stats at the troop's level.
    /// </summary>
    public sealed class BMF
    {
        public readonly PMF I;
        public readonly ZMF Z;
        private readonly MMF stats;

        public BMF(PMF config, ZMF definition, KKI levelUp)
        {
            I = config;
            Z = definition;
            stats = config.KA(definition.Level, levelUp, false);
        }

        public int JA(TroopStat stat)
        {
            return stats.JA(stat);
        }
    }
}
