using A;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Security.Tests.AllianceScreenTests;
using Object = UnityEngine.Object;

namespace Security.Tests
{
    // The settings screen ARF, opened by the HUD's settings button, with the client logged in to
    // the game server stand-in.
    public class SettingsScreenTests
    {
        // The screen shows the local settings' volumes, which its sliders set; its language button
        // opens the language choice; its Play Games buttons sign out (turning the sign-in at start
        // off) and sign in again; its title bar's close leaves it.
        [Fact]
        public void TheSettingsSetTheVolumesLanguageAndPlayGamesAndClose()
        {
            using (var server = new GameServer.Server(0, GameServerTests.Config(), false))
            {
                server.Start();
                try
                {
                    AllianceTests.LogIn(server);
                    UXA screens = Object.FindObjectOfType<UXA>();
                    Tap(Field<CGA>(screens.MHF, "FAA"));
                    ARF screen = Assert.IsType<ARF>(screens.ZHF);
                    Slider sound = Field<Slider>(screen, "soundVolume");
                    Slider music = Field<Slider>(screen, "musicVolume");
                    Assert.True(sound.gameObject.activeInHierarchy);
                    Assert.Equal(1f, sound.value);
                    sound.value = 0.25f;
                    music.value = 0.5f;
                    Assert.Equal(0.25f, JRF.LA);
                    Assert.Equal(0.5f, JRF.QA);

                    Tap(Field<CGA>(screen, "language"));
                    Assert.NotNull(Assert.IsType<PXA>(screens.ZHF).GetComponentInChildren<KRF>());
                    screens.YWF();
                    Assert.Same(screen, screens.ZHF);

                    Tap(Field<CGA>(screen, "playGamesSignOut"));
                    Assert.True(JRF.NA);
                    Tap(Field<CGA>(screen, "playGamesSignIn"));
                    Assert.False(JRF.NA);
                    // The stand-in refuses the sign-in, which a dialog tells.
                    Assert.IsType<PXA>(screens.ZHF);
                    screens.YWF();

                    Field<Button>(Field<BGA>(Field<LRA>(screen, "view"), "closeButton"), "SF").OnPointerClick(new PointerEventData(null));
                    Assert.DoesNotContain(screen, screens.OW);
                }
                finally
                {
                    AllianceTests.LogOut();
                }
            }
        }
    }
}
