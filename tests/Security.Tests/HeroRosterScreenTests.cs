using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using A;
using Xunit;
using static Security.Tests.AllianceScreenTests;
using static Security.Tests.WalkThroughTests;
using Object = UnityEngine.Object;

namespace Security.Tests
{
    // The hero roster IJF, opened as the program opens it, with the client logged in to the game
    // server stand-in: a card for each hero the player owns, named after the owned hero (a tap
    // reports the card's name) and showing that hero.
    public class HeroRosterScreenTests
    {
        [Fact]
        public void TheRosterShowsACardForEachOwnedHero()
        {
            using (var server = new GameServer.Server(0, GameServerTests.Config(), false))
            {
                server.Start();
                try
                {
                    AllianceTests.LogIn(server);
                    UXA screens = Object.FindObjectOfType<UXA>();
                    screens.RGF();
                    IJF roster = Assert.IsType<IJF>(screens.ZHF);
                    AGA[] cards = roster.XMA.GetComponentsInChildren<HeroRosterModalHero>().Select(cell => cell.LA).Where(card => card != null).ToArray();
                    Assert.Equal(roster.NNF.AF.OwnedIdToHeroDefinitions.Keys.OrderBy(id => id), cards.Select(card => card.name).OrderBy(id => id));
                    Assert.All(cards, card => Assert.Same(roster.NNF.AF.YA(card.name), card.CJF));
                }
                finally
                {
                    AllianceTests.LogOut();
                }
            }
        }

        // A player with two heroes besides the starting team's: from the roster's team edit, the
        // first takes the first slot of the first team, which is saved, on the stand-in too; then
        // the second is fed to the first on its level-up screen.
        [Fact]
        public void AHeroIsSwappedIntoATeamAndAnotherFedToIt()
        {
            using (var server = new GameServer.Server(0, GameServerTests.Config(), false))
            {
                server.Start();
                try
                {
                    AllianceTests.LogIn(server, null, progress => { progress.HeroesState.VA("rabbit_green"); progress.HeroesState.VA("rabbit_green"); });
                    UXA screens = Object.FindObjectOfType<UXA>();
                    HNF game = (HNF)Object.FindObjectOfType<ALA>().RXF;
                    string[] spare = game.AF.OwnedIdToHeroDefinitions.Keys.Where(id => !game.AF.Teams.Any(team => team.TeamMembers.Any(member => member.OwnedHeroId == id))).ToArray();
                    var roster = Field<UI.Elements.TabContentIaps>(Tap(Field<XHA>(screens.MHF, "PKA")), "view");
                    XSF edit = Assert.IsType<KSF>(Tap(Field<XHA>(roster, "m_ActionButton"))).XMA.GetComponentInChildren<XSF>(true);
                    object first = Field<System.Collections.IList>(edit, "GA")[0];
                    Tap(Field<AGA>(((List<TeamMemberUi>)first.GetType().GetField("List").GetValue(first))[0], "_heroPortrait"));
                    Tap(edit.GetComponentsInChildren<AGA>().Single(card => card.name == spare[0]));
                    Assert.IsType<IJF>(Tap(Field<XHA>(edit, "EA")));
                    Assert.Equal(spare[0], game.AF.Teams[0].TeamMembers[0].OwnedHeroId);
                    object held = ((IDictionary)typeof(GameServer.Server).GetField("_accounts", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(server)).Values.Cast<object>().Single();
                    AllianceTests.RunUntil(() => ((HNF)held.GetType().GetField("Progress").GetValue(held)).AF.Teams[0].TeamMembers[0].OwnedHeroId == spare[0]);

                    Tap(Field<XHA>(roster, "m_LevelUpButton"));
                    XTA levelUp = Assert.IsType<TIF>(Tap(roster.GetComponentsInChildren<AGA>().Single(card => card.name == spare[0])));
                    Tap(levelUp.XMA.GetComponentsInChildren<AGA>().Single(card => card.name == spare[1]));
                    Tap(Field<XHA>(levelUp.XMA.GetComponent<NIF>(), "Z"));
                    Assert.False(game.AF.OwnedIdToHeroDefinitions.ContainsKey(spare[1]));
                    Assert.True(game.AF.YA(spare[0]).Level > 1);
                }
                finally
                {
                    AllianceTests.LogOut();
                }
            }
        }
    }
}
