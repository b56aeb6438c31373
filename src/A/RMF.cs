using System.Collections.Generic;
using GameLogic.Battle;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// Enemy config. An enemy may have several specials; repeated enemies of a wave take them in
    /// turn. A PvP opponent's hero is turned into an enemy with RA.
    /// </summary>
    public sealed class RMF : MBF
    {
        [Json] public EnemyType Type;
        [Json] public int Rarity;
        [Json] public int SizeInColumns;
        [Json] public int TurnsToAttackPerMil;
        [Json(Optional = true)] public List<string> SpecialIds = new List<string>();

        private bool isHero;
        private List<JMF> specials = new List<JMF>();

        public RMF()
        {
        }

        private RMF(HeroConfig hero)
            : base(hero)
        {
        }

        public override bool KA
        {
            get { return isHero; }
        }

        public override int AA()
        {
            return Rarity;
        }

        /// <summary>
        /// Looks up the specials by id; called once the specials are loaded.
        /// </summary>
        public void HA(IDictionary<string, JMF> characterSpecials)
        {
            specials = new List<JMF>(SpecialIds.Count);
            foreach (string id in SpecialIds)
            {
                specials.Add(characterSpecials[id]);
            }
        }

        /// <summary>
        /// The special of the n-th enemy of this kind in a wave, or null when it has none.
        /// </summary>
        public JMF CA(int occurrence)
        {
            return specials.Count == 0 ? null : specials[occurrence % specials.Count];
        }

        public static RMF RA(HeroConfig hero, BattleConfiguration battle)
        {
            return new RMF(hero)
            {
                Type = EnemyType.Normal,
                Rarity = hero.AA(),
                SizeInColumns = 1,
                TurnsToAttackPerMil = battle.PvpHeroTurnsToAttackPerMil,
                SpecialIds = new List<string> { hero.SpecialId },
                isHero = true
            };
        }
    }
}
