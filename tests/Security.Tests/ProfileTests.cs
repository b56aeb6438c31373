using A;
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
            // The shipped rename costs 50 gems after one free rename.
            XNF config = GameServerTests.Config().Config.Logic;
            config.InitialGemAmount = 70;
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
