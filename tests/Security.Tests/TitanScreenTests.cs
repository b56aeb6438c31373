using System.Collections.Generic;
using System.Reflection;
using A;
using GameLogic.Alliance;
using GameLogic.Battle;
using GameLogic.Characters;
using GameUI.View.Battle;
using Host;
using Networking.Main;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Security.Tests.AllianceScreenTests;
using Object = UnityEngine.Object;

namespace Security.Tests
{
    // The titan info dialog TitanInfoDialog, opened as the program opens it, for the titan of the alliance the
    // client founded on the game server stand-in.
    public class TitanScreenTests
    {
        // A tap, then the two frames in which the buttons take no other tap.
        private static void Tap(Button button)
        {
            button.OnPointerClick(new PointerEventData(null));
            HostLoop.RunFrame(1f / 30f);
            HostLoop.RunFrame(1f / 30f);
        }

        // The client founds the alliance Wolves, whose data then brings a titan the player has hit
        // for 300 of its 1000 health.
        private static void AllianceWithTitan(GameServer.Server server)
        {
            ServerConnection connection = AllianceTests.LogIn(server);

            TQA alliances = Object.FindObjectOfType<TQA>();
            PlayerAllianceData founded = null;
            alliances.JPF("Wolves", "", "wolf", 0, AllianceType.Open, alliance => founded = alliance, error => Assert.Fail(error));
            AllianceTests.RunUntil(() => founded != null);
            // The alliance data with a titan already hit comes through the client's own handler of
            // the server's notification.
            PlayerAllianceData hunting = founded.I();
            long now = Object.FindObjectOfType<ALA>().RXF.Time;
            hunting.TitanState = new TitanBattle("t1", "titan_beholder", 1, 2, 0, 1000, 300, now + 3600, new List<PlayerDamageEntry> { new PlayerDamageEntry(connection.PlayerId, 300) }, 300, false);
            typeof(TQA).GetMethod("OnAllianceDataNotification", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(alliances, new object[] { new UpdateAllianceDataNotification(hunting) });
        }

        // The alliance screen's titan card opens its info, which shows the health left and the
        // player as the top damage dealer, named as the server's members list names them.
        [Fact]
        public void TheAllianceTitanCardOpensTheTitanInfoWithItsHealthAndTopPlayer()
        {
            using (var server = new GameServer.Server(0, GameServerTests.Config(), false))
            {
                server.Start();
                try
                {
                    AllianceWithTitan(server);
                    UXA screens = Object.FindObjectOfType<UXA>();
                    screens.OSF();
                    IDA view = Assert.IsType<BLA>(screens.ZHF).XMA.GetComponent<IDA>();

                    Tap(Field<Button>(Field<LYF>(view, "WF").IA(TabType.AllianceTitans), "SF"));
                    ADA card = Field<ADA>(Field<TDA>(view, "GF"), "AA");
                    Tap(Field<Button>(Field<ZHA>(card, "CA"), "button"));
                    TitanInfoItem info = Field<TitanInfoItem>(Assert.IsType<TitanInfoDialog>(screens.ZHF), "IG");
                    Assert.Equal("700 / 1000", Text(Field<AYA>(info, "JA")));
                    UDailyLeaderItem first = Field<List<UDailyLeaderItem>>(Field<UDailyLeader>(info, "XA"), "items")[0];
                    AllianceTests.RunUntil(() => Text(Field<AYA>(first, "nameLabel")) == "1. Guest");
                    Assert.Equal("300", Text(Field<AYA>(first, "damageLabel")));
                }
                finally
                {
                    AllianceTests.LogOut();
                }
            }
        }

        // The battle screen's config, with a titan of 100 health that barely fights back, a titan
        // battle clock long enough to play, and strong heroes.
        private static DDF TitanConfig()
        {
            DDF config = BattleScreenTests.Config();
            BattleConfiguration battle = config.Config.Logic.Battle;
            RMF titan = battle.Enemies["titan_beholder"];
            titan.Health = 100;
            titan.Attack = 1;
            titan.Defense = 1;
            battle.TitanBattleSecondsLimit = 3600;
            foreach (HeroConfig hero in battle.Heroes.Values)
            {
                hero.Attack = 1000;
            }
            return config;
        }

        // The titan the server gives a new alliance is fought on the battle screen: its end opens
        // the titan results with the damage dealt, and the server takes that damage off the
        // titan's health and lists the player as its top hunter; the titan brought down, the
        // server ends the hunt, whose result the player's state applies.
        [Fact]
        public void AFightWithTheAlliancesTitanShowsTheDamageThatTheServerTakesOffItsHealth()
        {
            using (var server = new GameServer.Server(0, TitanConfig(), false))
            {
                server.Start();
                try
                {
                    ServerConnection connection = AllianceTests.LogIn(server, TitanConfig());
                    TQA alliances = Object.FindObjectOfType<TQA>();
                    PlayerAllianceData founded = null;
                    alliances.JPF("Wolves", "", "wolf", 0, AllianceType.Open, alliance => founded = alliance, error => Assert.Fail(error));
                    AllianceTests.RunUntil(() => founded != null);
                    TitanBattle titan = founded.TitanState;
                    Assert.Equal((100, 0), (titan.MaxHealth, titan.DamageReceived));

                    UXA screens = Object.FindObjectOfType<UXA>();
                    Battle battle = BattleScreenTests.Board(screens);
                    screens.EYF(titan.Id, 0);
                    HostLoop.RunFrame(1f / 30f);
                    Assert.True(BattleScreenTests.Play(battle).State.ME());
                    AllianceTests.RunUntil(() => screens.ZHF is TitanResultsDialog);
                    EQF dealt = Field<AYA>(Field<WorldMapTitanBattleOverviewWidget>(screens.ZHF, "IG"), "_damageDealtText").GetComponentInChildren<MyText>(true).GI;
                    Assert.Equal(("titanresults.damagedealt", (int?)100), (dealt.I, dealt.AA));

                    ALA game = Object.FindObjectOfType<ALA>();
                    AllianceTests.RunUntil(() => alliances.DNF.Processed && game.RXF.NA.TitansDefeated == 1);
                    Assert.Equal(100, alliances.DNF.DamageReceived);
                    Assert.Equal(connection.PlayerId, Assert.Single(alliances.DNF.TopPlayers).PlayerId);
                    List<GetTopPlayersOperationResult> hunters = null;
                    alliances.XZF(titan.Id, list => hunters = list, error => Assert.Fail(error));
                    AllianceTests.RunUntil(() => hunters != null);
                    Assert.Equal((connection.PlayerId, 100), (Assert.Single(hunters).PlayerData.Id, hunters[0].Damage));
                }
                finally
                {
                    AllianceTests.LogOut();
                }
            }
        }

        // A titan battle in which the player dealt 300 ends, as the battle screen ends it, in the
        // titan results: the health left, the damage dealt and the player as the top damage
        // dealer, named as the server's members list names them.
        [Fact]
        public void ATitanBattleEndsInTheTitanResultsWithTheDamageDealtAndTopPlayer()
        {
            using (var server = new GameServer.Server(0, GameServerTests.Config(), false))
            {
                server.Start();
                try
                {
                    AllianceWithTitan(server);
                    UXA screens = Object.FindObjectOfType<UXA>();
                    screens.FYF(new KVF(null, false, new Dictionary<ElementType, int>(), false, 3, 0, 100, 4, "t1", 300));
                    WorldMapTitanBattleOverviewWidget view = Field<WorldMapTitanBattleOverviewWidget>(Assert.IsType<TitanResultsDialog>(screens.ZHF), "IG");
                    // A translated text holds its key and its argument, each label its own.
                    EQF top = Field<AYA>(view, "_topDamageText").GetComponentInChildren<MyText>(true).GI;
                    AllianceTests.RunUntil(() => top.KA == "Guest");
                    Assert.Equal("titanresults.mostdamage", top.I);
                    EQF dealt = Field<AYA>(view, "_damageDealtText").GetComponentInChildren<MyText>(true).GI;
                    Assert.Equal(("titanresults.damagedealt", (int?)300), (dealt.I, dealt.AA));
                    Assert.Equal("700 / 1000", Text(Field<AYA>(view, "_healthText")));
                }
                finally
                {
                    AllianceTests.LogOut();
                }
            }
        }
    }
}
