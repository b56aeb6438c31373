/*
 * Builds a five-hero titan battle from a seed, and a PvP battle whose opponent takes that team's
 * first three heroes and troops. Each test then drives the battle state (LBF, or GBF for PvP)
 * through the recorder EVF or its static SC, and checks the action log and the results. The checks
 * cover a log replayed from the same data giving the same result, matches, specials and items
 * being logged only when accepted, and status effects following their config. Each test makes its
 * own data and state, and calls JA on the recorder before its first action.
 */
using System.Collections.Generic;
using A;
using GameLogic.Battle;
using GameLogic.Characters.StatusEffects;
using Xunit;

namespace Security.Tests
{
    // The match-3 battle (IVF) driven by its action recorder (EVF), on a titan battle: one wave,
    // five heroes of the five elements, so every match charges some hero's mana.
    public class BattleEngineTests
    {
        /// <summary>
        /// Order matters: element i pairs with Heroes[i] and with the troop id made from its
        /// lowercased name, e.g. ElementType.Red gives red_troop.
        /// </summary>
        private static readonly ElementType[] Elements =
        {
            ElementType.Red, ElementType.Green, ElementType.Blue, ElementType.Yellow, ElementType.Purple
        };

        // The shipped starting heroes, one of each element in the order above.
        private static readonly string[] Heroes =
        {
            "oriental_brawler", "forest_woodsman", "nordic_warrior", "nomad_scout", "cultist_female_poisoner"
        };

        /// <summary>
        /// Every test here takes its logic config through this call.
        /// </summary>
        private static XNF Config()
        {
            return GameServerTests.Config().Config.Logic;
        }

        private static XBF TitanBattle(int seed)
        {
            List<HeroDefinition> heroes = new List<HeroDefinition>();
            List<TroopState> troops = new List<TroopState>();
            // Fills the two lists in step, so hero i and the troop of element i share an index.
            for (int i = 0; i < Elements.Length; i++)
            {
                heroes.Add(new HeroDefinition { Id = Heroes[i], Level = 1, AscensionLevel = 1, SpecialLevel = 1 });
                troops.Add(new TroopState { Id = Elements[i].ToString().ToLower() + "_troop", Level = 1 });
            }
            // The id t1 is what the replay test expects back from the replayed result's DA.
            TitanBattle titan = new TitanBattle("t1", "titan_beholder", 1, 1, 0, 50000, 0, 0, new List<PlayerDamageEntry>(), 0, false);
            // One healing potion in stock: the item test uses it once and then expects
            // NotEnoughItems.
            Dictionary<string, FII> items = new Dictionary<string, FII> { { "battle_healing_potion", new FII { Id = "battle_healing_potion", Amount = 1 } } };
            return new XBF(UUF.FA(seed), 0, titan, 0, new NamedDefinitions(heroes, troops), items);
        }

        // A PvP opponent's team fielded as the enemies of the one wave.
        private static RBF PvpBattle(int seed)
        {
            // The titan battle is built only for its team.
            XBF titan = TitanBattle(seed);
            NamedDefinitions team = titan.OwnTeam;
            // The opponent fields the first three heroes and troops, so the PvP test expects three
            // enemies. Its 30 and 12 come back as LA of a win and of a loss, and its 400 and 300
            // as KA and AA of a win.
            HBF opponent = new HBF("u2", "Rival", "p2", 10, 500, 1, 0, new NamedDefinitions(team.HeroDefinitions.GetRange(0, 3), team.TroopDefinitions.GetRange(0, 3)), 30, 12, 400, 300, null);
            return new RBF(UUF.FA(seed), 0, null, team, opponent);
        }

        /// <summary>
        /// Ignores most callbacks and keeps only what the tests check: match lists, the
        /// refilled-cell count, and turn and expired effects.
        /// </summary>
        private sealed class RecordingView : OVF
        {
            public readonly List<List<JVF>> Matches = new List<List<JVF>>();
            public int Refilled;
            public readonly List<UBF> Expired = new List<UBF>();
            public readonly List<TBF> TurnEffects = new List<TBF>();

            public void YKF(List<TVF> p0) { }
            public void SKF(List<YVF> p0, List<NUF> p1) { }
            public void WKF(NUF p0, NUF p1, bool p2) { }
            /// <summary>
            /// Stores a copy, so later changes to the passed list don't alter what was recorded.
            /// </summary>
            public void TKF(List<JVF> p0, int p1, int p2) { Matches.Add(new List<JVF>(p0)); }
            public void UKF(IList<DBF> p0) { }
            /// <summary>
            /// Adds p2 and p4 together; the match test expects this sum to equal the cleared cells,
            /// e.g. a three-gem match gives 3.
            /// </summary>
            public void OKF(List<NUF> p0, List<NUF> p1, List<YVF> p2, List<NUF> p3, IList<YVF> p4, IList<NUF> p5) { Refilled += p2.Count + p4.Count; }
            public void XKF(List<NUF> p0, List<NUF> p1) { }
            public void LKF(List<TVF> p0, List<WVF> p1) { }
            public void QKF(string p0, int p1, IList<TBF> p2) { }
            public void DKF(UVF p0, IList<TBF> p1) { }
            public void NKF(TVF p0, IList<TBF> p1) { }
            public void ZKF(IEnumerable<TBF> p0) { }
            public void PKF(List<TBF> p0, List<UBF> p1) { TurnEffects.AddRange(p0); Expired.AddRange(p1); }
            public void VKF() { }
            public void TQ() { }
        }

        [Fact]
        public void BattlePlayedFromSeedReplaysFromItsLogToTheSameState()
        {
            XNF config = Config();
            XBF data = TitanBattle(42);
            LBF played = new LBF(new GVF(), data, config);
            EVF recorder = new EVF(played, data);
            recorder.JA();
            // The loop ends after 20 moves or once played.ME() is true.
            for (int i = 0; i < 20 && !played.ME(); i++)
            {
                recorder.WA();
            }
            // At least ten actions must still be logged.
            Assert.True(data.I.Count >= 10);
            // The data's Z must equal the log's count.
            Assert.Equal(data.I.Count, data.Z);

            // A second state on the same data takes the log one action at a time; ZI is called on
            // it first, not the recorder's JA.
            LBF replay = new LBF(new GVF(), data, config);
            replay.ZI();
            foreach (BattleActionState action in data.I)
            {
                replay.RC(action);
            }
            // JJ(null, true) is compared whole, so any drift in the replayed state fails here.
            Assert.Equal(played.JJ(null, true), replay.JJ(null, true));
            KVF live = played.PC();
            // The static SC works from the data, config and log alone. PA above zero keeps two
            // empty results from passing as equal.
            KVF replayed = LBF.SC(data, config, data.I);
            Assert.True(live.PA > 0);
            Assert.Equal(live.PA, replayed.PA);
            Assert.Equal(live.JA, replayed.JA);
            Assert.Equal(live.Z, replayed.Z);
            Assert.Equal("t1", replayed.DA);
        }

        [Fact]
        public void MatchClearsGemsChargesManaAndIsLogged()
        {
            XBF data = TitanBattle(7);
            RecordingView view = new RecordingView();
            LBF state = new LBF(view, data, Config());
            EVF recorder = new EVF(state, data);
            recorder.JA();

            NUF from, to;
            // XA must offer a swap on the fresh board.
            Assert.True(recorder.XA(out from, out to));
            recorder.CA(from, to);

            Assert.Single(data.I);
            Assert.IsType<OBF>(data.I[0]);
            Assert.NotEmpty(view.Matches);
            // Sums the cells of every match in every cascade, e.g. a three-gem match and then a
            // four-gem cascade give 7.
            int cleared = 0;
            foreach (List<JVF> cascade in view.Matches)
            {
                foreach (JVF match in cascade)
                {
                    cleared += match.I.Count;
                }
            }
            Assert.True(view.Matches[0][0].I.Count >= 3);
            // Every cleared cell is filled again, with a new gem or a special tile made from it.
            Assert.Equal(cleared, view.Refilled);
            int mana = 0;
            foreach (UVF hero in state.Heroes)
            {
                mana += hero.CurrentMana;
            }
            // With one hero per element, any match adds mana to some hero, so the sum must be
            // above zero.
            Assert.True(mana > 0);
        }

        [Fact]
        public void SpecialFiresAndItsStatusEffectRunsOut()
        {
            XBF data = TitanBattle(11);
            RecordingView view = new RecordingView();
            LBF state = new LBF(view, data, Config());
            EVF recorder = new EVF(state, data);
            recorder.JA();
            UVF hero = state.Heroes[0];
            TVF titan = state.LI[0];
            // PF with MaxMana is the setup that makes YF true before the special.
            hero.PF(hero.MaxMana);
            Assert.True(hero.YF);
            int titanHealth = titan.CurrentHealth;

            Assert.True(recorder.TA(hero, 0));

            Assert.IsType<PBF>(Assert.Single(data.I));
            Assert.True(titan.CurrentHealth < titanHealth);
            // Firing spends the whole bar, back to 0.
            Assert.Equal(0, hero.CurrentMana);
            Assert.True(titan.LF(StatusEffectType.Burn));

            NUF from, to;
            recorder.XA(out from, out to);
            recorder.CA(from, to);
            // After one swap the burn has ticked, and it appears in TurnEffects with a positive
            // KA, but it is still on the titan.
            Assert.True(titan.LF(StatusEffectType.Burn));
            Assert.Contains(view.TurnEffects, effect => effect.TA == "burn" && effect.Z == titan && effect.KA > 0);

            recorder.XA(out from, out to);
            recorder.CA(from, to);
            // The second swap's turn removes it, and the view hears of that through the expired
            // list.
            Assert.False(titan.LF(StatusEffectType.Burn));
            Assert.Contains(view.Expired, removed => removed.I == titan && removed.Z == StatusEffectType.Burn);
        }

        // The config names each status effect by its type tag; the type picks its own fields and rule.
        [Fact]
        public void StatusEffectsReadFromTheConfigFollowTheRulesOfTheirType()
        {
            BattleConfiguration battle = Config().Battle;

            // The attack modifier grows with the level.
            AttackModifierSEI rallied = Assert.IsType<AttackModifierSEI>(battle.StatusEffects["attack_up"].Z(2, 0, 3));
            Assert.Equal(1400, rallied.LA);
            Assert.Equal("+40%", rallied.UA("attack"));
            // Regeneration heals a flat amount a turn, whatever the caster's stat.
            XAI regenerating = battle.StatusEffects["regeneration"].Z(3, 1000, 2);
            // The regeneration tag yields FixedHealthRecovery.
            Assert.Equal(StatusEffectType.FixedHealthRecovery, regenerating.HF);
            Assert.Equal("50", regenerating.UA("hpperturn"));
            // The total, 100, is twice the per-turn 50.
            Assert.Equal("100", regenerating.UA("total"));
        }

        [Fact]
        public void BattleItemHealsItsTargetAndIsUsedUp()
        {
            XBF data = TitanBattle(9);
            LBF state = new LBF(new GVF(), data, Config());
            EVF recorder = new EVF(state, data);
            recorder.JA();
            UVF hero = state.Heroes[2];
            hero.FF(150, true, false);
            // The potion must add exactly 100 to the health read here, so FF first leaves room
            // below the maximum.
            int wounded = hero.CurrentHealth;

            recorder.HA("battle_healing_potion", 2, false);

            Assert.IsType<ZBF>(Assert.Single(data.I));
            Assert.Equal(wounded + 100, hero.CurrentHealth);
            // The battle's own stock drops from 1 to 0.
            Assert.Equal(0, state.Items["battle_healing_potion"].Amount);
            // The stock taken into battle is a copy: the saved battle keeps its own count.
            Assert.Equal(1, data.Items["battle_healing_potion"].Amount);

            Assert.Equal(BattleActionResultCode.NotEnoughItems, state.CC(new ZBF("battle_healing_potion", 2, false)));
            // This second use and the unknown item both go through the recorder and are refused,
            // so the log keeps only the first use.
            recorder.HA("battle_healing_potion", 2, false);
            recorder.HA("battle_unknown", 2, false);
            Assert.Single(data.I);
        }

        [Fact]
        public void PvpWinPaysTheOpponentsLootAndTrophies()
        {
            XNF config = Config();

            // The loss runs no actions: ZI and then PC at once, so the three enemies still stand
            // and LA holds the loss value 12.
            GBF lost = new GBF(new GVF(), PvpBattle(5), config);
            lost.ZI();
            Assert.Equal(3, lost.LI.Count);
            Assert.True(lost.LI[0].GI.KA);
            MZF defeat = lost.PC();
            Assert.False(defeat.Z);
            Assert.Equal(0, defeat.KA);
            Assert.Equal(12, defeat.LA);
            Assert.False(defeat.MA);

            RBF data = PvpBattle(5);
            // A log of one HVF counts as a win here.
            MZF victory = GBF.SC(data, config, new List<BattleActionState> { new HVF() });
            Assert.True(victory.Z);
            Assert.Equal(400, victory.KA);
            Assert.Equal(300, victory.AA);
            Assert.Equal(30, victory.LA);
            // The three enemies are the red, green and blue heroes, so their RA counts sum to 3.
            Assert.Equal(3, victory.RA[ElementType.Red] + victory.RA[ElementType.Green] + victory.RA[ElementType.Blue]);
        }

        [Fact]
        public void RejectedActionsNeverReachTheLog()
        {
            XBF data = TitanBattle(3);
            LBF state = new LBF(new GVF(), data, Config());
            EVF recorder = new EVF(state, data);
            recorder.JA();

            // A special without full mana is refused.
            Assert.Equal(BattleActionResultCode.NotEnoughMana, state.CC(new PBF(1, 0, true)));
            recorder.RA(1, 0, true);
            // A tap on a plain gem is refused.
            NUF plain = new NUF(0, 0);
            // Checked first, so the tap really lands on a plain gem.
            Assert.Equal(YVF.SpecialType.None, state.VE(plain).Z);
            recorder.YA(plain);
            // A swap that makes no line is refused and undone.
            for (int x = 0; x < 6; x++)
            {
                NUF a = new NUF(x, 2), b = new NUF(x + 1, 2);
                if (state.ZE(a, b))
                {
                    continue;
                }
                ElementType before = state.VE(a).I;
                recorder.CA(a, b);
                // The gem at a keeps its element, so the swap was rolled back.
                Assert.Equal(before, state.VE(a).I);
                break;
            }
            // None of the three refused actions reached the log.
            Assert.Empty(data.I);
        }
    }
}
