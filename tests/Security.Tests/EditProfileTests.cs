using System.Reflection;
using A;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Security.Tests
{
    // The edit-profile screen PFF, opened by the HUD's profile button, with the client logged in
    // to the game server stand-in.
    public class EditProfileTests
    {
        private static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        // The screen's name dialog KIF starts with the player's name; a new name, once the server
        // has checked it, can be confirmed, and the player's state holds it and has used the free
        // rename; the screen, shown again, holds the new name.
        [Fact]
        public void ARenameConfirmedInTheEditProfileNameDialogUsesTheFreeRename()
        {
            using (var server = new GameServer.Server(0, GameServerTests.Config(), false))
            {
                server.Start();
                try
                {
                    AllianceTests.LogIn(server);
                    ALA account = Object.FindObjectOfType<ALA>();
                    UXA screens = Object.FindObjectOfType<UXA>();
                    Field<CGA>(screens.MHF, "IKA").OnPointerClick(new PointerEventData(null));
                    PFF screen = Assert.IsType<PFF>(screens.ZHF);
                    // The screen's name button (wired in the scene) opens the name dialog.
                    screen.JXI();
                    KIF dialog = Assert.IsType<PXA>(screens.ZHF).GetComponentInChildren<KIF>();
                    DFF input = Field<DFF>(dialog, "ESA");
                    Assert.Equal("Guest", input.AF);
                    ZHA confirm = Field<ZHA>(dialog, "HSA");
                    Assert.False(confirm.VFF);

                    input.AF = "Wolfgang";
                    // The keyboard closes with the text.
                    input.WF();
                    AllianceTests.RunUntil(() => confirm.VFF);
                    confirm.GetComponentInChildren<Button>().OnPointerClick(new PointerEventData(null));
                    Assert.Same(screen, screens.ZHF);
                    Assert.Equal("Wolfgang", Field<DFF>(Field<MFF>(screen, "IG"), "Z").AF);
                    Assert.Equal("Wolfgang", account.RXF.QA.Name);
                    Assert.Equal(0, account.RXF.QA.FreeRenames);
                }
                finally
                {
                    AllianceTests.LogOut();
                }
            }
        }
    }
}
