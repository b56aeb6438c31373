using System.Linq;
using A;
using Xunit;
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
                    AGA[] cards = roster.XMA.GetComponentsInChildren<JJF>().Select(cell => cell.LA).Where(card => card != null).ToArray();
                    Assert.Equal(roster.NNF.AF.OwnedIdToHeroDefinitions.Keys.OrderBy(id => id), cards.Select(card => card.name).OrderBy(id => id));
                    Assert.All(cards, card => Assert.Same(roster.NNF.AF.YA(card.name), card.CJF));
                }
                finally
                {
                    AllianceTests.LogOut();
                }
            }
        }
    }
}
