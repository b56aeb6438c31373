using System.Collections.Generic;
using A;
using GameLogic;
using GameLogic.Base;
using Support;
using Xunit;

namespace Security.Tests
{
    // The player's profile: a rename uses up the free renames first, then pays the rename cost, and
    // is refused when neither is left; the avatar changes freely.
    public class ProfileTests
    {
        [Fact]
        public void RenamesUseTheFreeOneThenPayAndAreRefusedWithoutTheCost()
        {
            var stronghold = new MPF
            {
                Id = "stronghold", SlotType = BuildingSlotType.Stronghold, MaxLevel = 1,
                UpgradeCosts = new List<MDF> { new MDF() }, UpgradeTimes = new List<int> { 60 }, UpgradeSkipCosts = new List<int> { 0 },
                BuildingsPerStrongholdLevel = new List<int> { 1 }
            };
            var baseConfig = new VPF
            {
                InitialFoodStorageCapacity = 100, InitialIronStorageCapacity = 100, InitialRecruitStorageCapacity = 100,
                Buildings = new Dictionary<string, MPF> { { "stronghold", stronghold } },
                Slots = new Dictionary<string, FZF> { { "stronghold", new FZF { Id = "stronghold", Type = BuildingSlotType.Stronghold } } }
            };
            XNF config = TestGame.Config(baseConfig, TestGame.Shop(new IndexedDictionary<string, OCI>()), 70);
            config.Profile = new BJI { RenameCost = new MDF { Gems = 50 }, FreeRenames = 1, MaxBlockedPlayers = 10 };
            var game = new HNF(config, 1000L, UUF.FA(5));
            ProfileState profile = game.ProfileState;

            game.EI(new UpdateProfileNameOperation { Name = "  Ann " });
            Assert.Equal("Ann", profile.Name);
            Assert.Equal(0, profile.FreeRenames);
            Assert.Equal(70, game.Gems);

            game.EI(new UpdateProfileNameOperation { Name = "Bob" });
            Assert.Equal("Bob", profile.Name);
            Assert.Equal(20, game.Gems);

            Assert.False(profile.CA);
            Assert.Throws<CNF>(() => game.EI(new UpdateProfileNameOperation { Name = "Cid" }));
            Assert.Equal("Bob", profile.Name);
            Assert.Equal(20, game.Gems);

            game.EI(new UpdateProfileAvatarOperation { AvatarId = "profile_icon_05" });
            Assert.Equal("profile_icon_05", profile.AvatarId);
            Assert.Equal(20, game.Gems);
        }
    }
}
