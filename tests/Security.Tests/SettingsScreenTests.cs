using System.Linq;
using System.Reflection;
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

        // The settings' Play Games sign-in, which the stand-in refuses, opens a dialog; its OK
        // button, as the dialog shows it, after the button template gets the given default key.
        private static ZHA SignInDialogButton(UXA screens, string defaultKey)
        {
            ZHA template = Field<ZHA>(Field<PXA>(screens, "VU"), "buttonTemplate");
            typeof(ZHA).GetField("defaultTextKey", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(template, defaultKey);
            Tap(Field<CGA>(screens.MHF, "FAA"));
            Tap(Field<CGA>(Assert.IsType<ARF>(screens.ZHF), "playGamesSignIn"));
            ZHA button = Assert.IsType<PXA>(screens.ZHF).GetComponentInChildren<ZHA>();
            HostLoop.RunFrame(1f / 30f);
            return button;
        }

        // What a button's face shows, in order: each label's key, and "icon" for each icon.
        private static string[] Face(ZHA button)
        {
            return Field<RectTransform>(button, "buttonRoot").Cast<Transform>().Where(child => child.name != "Content")
                .Select(child => child.GetComponent<MyText>() != null ? child.GetComponent<MyText>().GI.I : "icon").ToArray();
        }

        // A dialog button whose template names a default label keeps the label its dialog gives it
        // when the dialog is shown.
        [Fact]
        public void ADialogButtonKeepsItsOwnLabelWhenTheDialogShows()
        {
            using (var server = new GameServer.Server(0, GameServerTests.Config(), false))
            {
                server.Start();
                try
                {
                    AllianceTests.LogIn(server);
                    ZHA ok = SignInDialogButton(Object.FindObjectOfType<UXA>(), "common.cancel");
                    Assert.Equal(new[] { "button.ok" }, Face(ok));
                }
                finally
                {
                    AllianceTests.LogOut();
                }
            }
        }

        // A button given a skip cost and then a label shows the skip text, the gem icon and the
        // cost together, and the label after them.
        [Fact]
        public void AButtonShowsItsSkipCostTogetherAheadOfTheNextLabel()
        {
            using (var server = new GameServer.Server(0, GameServerTests.Config(), false))
            {
                server.Start();
                try
                {
                    AllianceTests.LogIn(server);
                    ZHA button = SignInDialogButton(Object.FindObjectOfType<UXA>(), string.Empty);
                    button.IIF(new RHA(), "common.ok");
                    HostLoop.RunFrame(1f / 30f);
                    Assert.Equal(new[] { "button.skip", "icon", "$", "common.ok" }, Face(button));
                }
                finally
                {
                    AllianceTests.LogOut();
                }
            }
        }
    }
}
