using System.Collections.Generic;
using System.Reflection;
using A;
using GameLogic.Base;
using Host;
using Networking.Main;
using Support;
using UnityEngine;
using Xunit;

namespace Security.Tests
{
    // The screen stack UXA as the Main scene joins it: a switch replaces the stack, a push layers a
    // screen over the others, the back button pops and on the last screen quits when pressed twice,
    // and dialogs open in their frame and close.
    public class ScreenStackTests
    {
        // Builds the Main scene, starts it and switches to the connecting screen ReconnectScene, so a test
        // begins from one screen whatever the start has shown so far.
        internal static UXA Begin(float seconds = 1f / 30f)
        {
            HostLoop.Reset();
            MainScene.RegisterTemplates();
            HostLoop.Start();
            MainScene.Make().SetActive(true);
            HostLoop.RunFrame(1f / 30f);
            HostLoop.RunFrame(seconds);
            UXA screens = Object.FindObjectOfType<UXA>();
            screens.JGF(false);
            return screens;
        }

        // Escape, which Unity raises for the Android back button, reaches this handler from Update.
        private static void Back(UXA screens)
        {
            typeof(UXA).GetMethod("HandleBackButton", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(screens, null);
        }

        [Fact]
        public void SwitchToReplacesTheStackAndPushLayersOverIt()
        {
            try
            {
                UXA screens = Begin();
                XTA connecting = screens.ZHF;
                Assert.IsType<ReconnectScene>(connecting);
                Assert.Single(screens.OW);

                screens.GSF();
                XTA first = screens.ZHF;
                screens.FSF();
                XTA second = screens.ZHF;
                Assert.IsType<ARF>(first);
                Assert.IsType<FEF>(second);
                Assert.Equal(new[] { connecting, first, second }, screens.OW.ToArray());
                Assert.Equal(LTA.Z, connecting.Status);
                Assert.Equal(LTA.KA, second.Status);
                Assert.False(connecting.XMA.activeSelf);
                Assert.True(second.XMA.activeSelf);

                screens.JGF(false);
                Assert.Equal(new[] { connecting }, screens.OW.ToArray());
                Assert.Equal(LTA.KA, connecting.Status);
                Assert.Equal(LTA.I, first.Status);
                Assert.Equal(LTA.I, second.Status);
                Assert.False(second.XMA.activeSelf);
            }
            finally
            {
                HostLoop.Reset();
            }
        }

        [Fact]
        public void BackPopsTheTopScreenAndOnTheLastScreenASecondBackWithinThreeSecondsQuits()
        {
            try
            {
                // The clock runs past the first three seconds, in which no back was pressed yet.
                UXA screens = Begin(4f);
                XTA connecting = screens.ZHF;
                screens.GSF();
                XTA layered = screens.ZHF;

                Back(screens);
                Assert.Equal(new[] { connecting }, screens.OW.ToArray());
                Assert.Equal(LTA.I, layered.Status);
                Assert.Equal(LTA.KA, connecting.Status);
                Assert.True(connecting.XMA.activeSelf);

                Back(screens);
                Assert.False(HostLoop.QuitRequested);
                Assert.Equal(new[] { connecting }, screens.OW.ToArray());

                Back(screens);
                Assert.True(HostLoop.QuitRequested);
            }
            finally
            {
                HostLoop.Reset();
            }
        }

        [Fact]
        public void ADialogOpensInItsFrameAndClosesByBackOrItsButtonButBackLeavesADecisionOpen()
        {
            try
            {
                UXA screens = Begin();
                XTA connecting = screens.ZHF;

                screens.WWF("ScreenTest", EQF.RA("dialog.title"), EQF.RA("dialog.message"));
                PXA dialog = Assert.IsType<PXA>(screens.ZHF);
                Assert.NotNull(dialog.GetComponentInChildren<ORA>(true));
                Assert.Equal("DialogSimpleScreenTest", dialog.LA);
                Assert.Same(screens.transform, dialog.transform.parent);
                Assert.True(dialog.gameObject.activeSelf);
                Assert.Equal(LTA.Z, connecting.Status);

                Back(screens);
                Assert.Equal(new[] { connecting }, screens.OW.ToArray());
                Assert.Equal(LTA.KA, connecting.Status);

                screens.WWF("ScreenTest", EQF.RA("dialog.title"), EQF.RA("dialog.message"), DialogType.DecisionNeeded);
                PXA decision = Assert.IsType<PXA>(screens.ZHF);
                Back(screens);
                Assert.Same(decision, screens.ZHF);
                Assert.False(HostLoop.QuitRequested);

                // With no buttons given the dialog gets an OK button, which reads so and closes it.
                XHA ok = Assert.Single(decision.GetComponentInChildren<ORA>(true).WA);
                Assert.Equal("button.ok", ok.GetComponentInChildren<MyText>(true).GI.I);
                ok.LF();
                Assert.Equal(new[] { connecting }, screens.OW.ToArray());
                HostLoop.RunFrame(1f / 30f);
                Assert.True(dialog == null && decision == null);
            }
            finally
            {
                HostLoop.Reset();
            }
        }

        // Registration as the network hands it to ServerConnection (its private handler, called by reflection)
        // logs a player past the onboarding in with the given config.
        internal static UXA LogIn(DDF config, HNF progress = null)
        {
            UXA screens = Begin();
            ServerConnection connection = Object.FindObjectOfType<ServerConnection>();
            // A player past the onboarding, whose tutorial would otherwise take the screens.
            if (progress == null)
            {
                progress = new HNF(config.Config.Logic, 1000L, UUF.FA(1));
                progress.TutorialsState.OnboardingTutorialState.QA();
            }
            var response = new RegistrationResponse("device", "token", "public", config, 1000L, progress, "player");
            typeof(ServerConnection).GetMethod("OnRegistration", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(connection, new object[] { response, 0L, 0 });
            HostLoop.RunFrame(1f / 30f);
            return screens;
        }

        // Drops what the registration saved (credentials and config), so no later start logs in.
        internal static void Forget()
        {
            foreach (string key in new[] { "DeviceId", "AuthToken", "DevicePublicId", "config" })
            {
                PlayerPrefs.DeleteKey(key);
            }
            PlayerPrefs.Save();
        }

        // Logged in, the switch to the Base screen shows the HUD, which wires its buttons when it
        // shows, and a tap on its quests button opens the quests screen FEF.
        [Fact]
        public void AfterRegistrationTheHudQuestsButtonOpensTheQuestsScreen()
        {
            try
            {
                UXA screens = LogIn(GameServerTests.Config());

                HZA hud = screens.MHF;
                Assert.True(hud.gameObject.activeSelf);

                var quests = (CGA)typeof(HZA).GetField("CKA", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(hud);
                quests.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
                Assert.IsType<FEF>(screens.ZHF);
            }
            finally
            {
                ScreenStackTests.Forget();
                HostLoop.Reset();
            }
        }

        // Logged in, the program switches to the Base screen WNA, which makes a view for each slot
        // of the base and shows it in the status of the building the state holds there.
        [Fact]
        public void AfterRegistrationTheBaseScreenShowsThePlayersBuildings()
        {
            try
            {
                UXA screens = LogIn(GameServerTests.Config());
                WNA baseScreen = Assert.IsType<WNA>(screens.ZHF);
                Assert.True(baseScreen.XMA.activeSelf);
                // The state holds the stronghold at level 0, under construction, and the slot
                // area1_a1 free; each slot has a view in the status its building gives.
                KPA map = baseScreen.XMA.GetComponent<KPA>();
                FieldInfo status = typeof(BuildingEntryGUI).GetField("_status", BindingFlags.Instance | BindingFlags.NonPublic);
                Assert.Equal(0, baseScreen.OBF("stronghold").Level);
                Assert.Null(baseScreen.OBF("area1_a1"));
                Assert.Equal(BuildingEntryGUI.BuildingStatus.Building, status.GetValue(map.AF("stronghold")));
                Assert.Equal(BuildingEntryGUI.BuildingStatus.FreeSlot, status.GetValue(map.AF("area1_a1")));
                Assert.True(map.AF("stronghold").gameObject.activeSelf);
            }
            finally
            {
                ScreenStackTests.Forget();
                HostLoop.Reset();
            }
        }
    }
}
