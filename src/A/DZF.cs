using System;
using System.Collections.Generic;
using GameLogic;
using GameLogic.Battle;
using GameLogic.Characters;
using GameLogicSupport.Json;
using Support;

namespace A
{
    /// <summary>
    /// Battle balance settings loaded from config; PerMil fields are scaled by 1000.
    /// </summary>
    public sealed class DZF
    {
        [Json, BUF("id")] public IndexedDictionary<string, WMF> Heroes;
        [Json, BUF("id")] public IndexedDictionary<string, JMF> CharacterSpecials;
        [Json, BUF("id")] public IndexedDictionary<string, PMF> Troops;
        [Json, BUF("id")] public IndexedDictionary<string, RMF> Enemies;
        [Json, BUF("id")] public IndexedDictionary<string, OAI> StatusEffects;
        [Json, BUF("id")] public IndexedDictionary<string, VBF> WaveFormations;

        [Json] public int DamageDivisorForTroopsPerMil;
        [Json] public int TroopBaseDamageMultiplierIncrementPerComboPerMil;
        [Json] public int WeakPointHitBaseDamageMultiplierIncrementPerMil;
        [Json] public int DamageAttackMultiplierPerMil;
        [Json] public int DamageDefenseMultiplierPerMil;
        [Json] public int SecondDamageAttackMultiplier;
        [Json] public int CriticalBaseDamageMultiplierIncrementPerMil;
        [Json] public int StrongElementBaseDamageMultiplierIncrementPerMil;
        [Json] public int WeakElementBaseDamageMultiplierDecrementPerMil;
        [Json] public int StrongElementSpecialDamageMultiplierIncrementPerMil;
        [Json] public int FinalVariableDamageMultiplierPerMil;
        [Json] public int MonstersSpecialStrengthMultiplierPerMil;
        [Json] public Dictionary<ManaSpeedType, int> MaxManaBySpeed;
        [Json] public int ManaPerTroopReachingEndOfTheField;
        [Json] public int ManaPerTroopAttack;
        [Json] public int EnemyManaPerTurn;
        [Json] public int PvpHeroManaPerTurn;
        [Json] public int TitanManaPerTurn;
        [Json] public int ConsumedManaPerMissedSpecialPerMil;
        [Json] public int EnemyManaPerTroopHit;
        [Json] public int PvpHeroManaPerTroopHit;
        [Json] public int ManaPerTroopHitDecrementPerComboPerMil;
        [Json] public int MinManaPerTroopHitMultiplierPerMil;
        [Json] public int TitanManaPerTroopHit;
        [Json] public int PvpHeroTurnsToAttackPerMil;
        [Json] public int PvpHeroNormalAttackMultiplierPerMil;
        [Json] public int PvpHeroSpecialAttackMultiplierPerMil;
        [Json] public int MinimumDamage;
        [Json] public int HeroPowerHealthWeightPerMil;
        [Json] public int HeroPowerAttackWeightPerMil;
        [Json] public int HeroPowerDefenseWeightPerMil;
        [Json] public int HeroPowerSpecialBonusPerLevel;
        [Json] public List<int> HeroPowerBonusPerRarity;
        [Json] public int TroopStatPowerPerMil;
        [Json] public int RewardExtraFoodMaximum;
        [Json] public int RewardExtraIronMaximum;
        [Json] public int RewardExtraRecruitsMaximum;
        [Json] public List<string> Backgrounds;
        [Json] public string PvpBackgroundId;
        [Json] public string TitanBackgroundId;
        [Json] public List<MDF> PvpRerollCosts;
        [Json] public int TitanBattleSecondsLimit;
        [Json] public int PvpBattleSecondsLimit;
        [Json] public int PvpTieBreakerStartTurns;
        [Json] public int PvpTieBreakerDamageIncrementPerTurnPerMil;
        [Json] public bool PvpRetryEnabled;

        /// <summary>
        /// The troop sent for an element when no hero of that element is in the team.
        /// </summary>
        public Dictionary<ElementType, string> Z;

        internal AMF LevelUp;

        public VBF AA
        {
            get { return WaveFormations["pvp"]; }
        }

        /// <summary>
        /// Fills the troop of each element, the first troop of an element wins, and builds the
        /// enemies' specials.
        /// </summary>
        public void JA()
        {
            Z = new Dictionary<ElementType, string>(Troops.Count);
            foreach (PMF troop in Troops.Values)
            {
                if (Z.ContainsKey(troop.Element))
                {
                    continue;
                }
                Z.Add(troop.Element, troop.Id);
            }
            foreach (RMF enemy in Enemies.Values)
            {
                enemy.HA(CharacterSpecials);
            }
        }

        /// <summary>
        /// Throws on an unknown status id instead of skipping it.
        /// </summary>
        public List<OAI> EA(IEnumerable<string> statusEffectIds)
        {
            List<OAI> result = new List<OAI>();
            foreach (string id in statusEffectIds)
            {
                result.Add(StatusEffects[id]);
            }
            return result;
        }

        public int CA(int health, int attack, int defense, int specialLevel, int rarity)
        {
            int power = (health * HeroPowerHealthWeightPerMil + attack * HeroPowerAttackWeightPerMil + defense * HeroPowerDefenseWeightPerMil) / 1000;
            int specialBonus = (specialLevel - 1) * HeroPowerSpecialBonusPerLevel;
            int rarityBonus = HeroPowerBonusPerRarity[Math.Max(0, rarity - 1)];
            return power + specialBonus + rarityBonus;
        }

        public int CA(TMF hero)
        {
            WMF config = Heroes[hero.Id];
            int health = config.IA(CharacterStat.Health, hero, LevelUp);
            int attack = config.IA(CharacterStat.Attack, hero, LevelUp);
            int defense = config.IA(CharacterStat.Defense, hero, LevelUp);
            return CA(health, attack, defense, hero.SpecialLevel, config.AA());
        }

        /// <summary>
        /// Trainer heroes of one rarity.
        /// </summary>
        public List<string> RA(int rarity)
        {
            List<string> ids = new List<string>();
            foreach (WMF hero in Heroes.Values)
            {
                if (!hero.IsTrainer || hero.AA() != rarity)
                {
                    continue;
                }
                ids.Add(hero.Id);
            }
            return ids;
        }

        /// <summary>
        /// Hero ids by rarity 1 to 5; a rarity with no hero stays null. Heroes from no event always
        /// count, event heroes only for their event.
        /// </summary>
        public List<List<string>> HA(ElementType element, EventId eventId, bool exceptTrainer = true)
        {
            List<List<string>> heroes = new List<List<string>>();
            for (int i = 0; i < 5; ++i)
            {
                heroes.Add(null);
            }
            foreach (WMF hero in Heroes.Values)
            {
                if (exceptTrainer && hero.IsTrainer)
                {
                    continue;
                }
                if ((element != ElementType.All && element != hero.Element) || (hero.Origin != EventId.None && hero.Origin != eventId))
                {
                    continue;
                }
                int index = hero.AA() - 1;
                if (heroes[index] == null)
                {
                    heroes[index] = new List<string>();
                }
                heroes[index].Add(hero.Id);
            }
            return heroes;
        }

        public List<string> GA(EventId eventId)
        {
            List<string> ids = new List<string>();
            foreach (WMF hero in Heroes.Values)
            {
                if (hero.Origin != eventId)
                {
                    continue;
                }
                ids.Add(hero.Id);
            }
            return ids;
        }

        /// <summary>
        /// Troop ids by rarity 1 to 5; common villagers are left out when asked.
        /// </summary>
        public List<List<string>> YA(ElementType element, bool exceptCommonTroop)
        {
            List<List<string>> troops = new List<List<string>>();
            for (int i = 0; i < 5; ++i)
            {
                troops.Add(null);
            }
            foreach (PMF troop in Troops.Values)
            {
                if ((element != ElementType.All && element != troop.Element) || (exceptCommonTroop && troop.Id.EndsWith("_common_villager")))
                {
                    continue;
                }
                int index = troop.Rarity - 1;
                if (troops[index] == null)
                {
                    troops[index] = new List<string>();
                }
                troops[index].Add(troop.Id);
            }
            return troops;
        }
    }
}
