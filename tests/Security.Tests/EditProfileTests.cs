using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using A;
using Networking.Main;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Security.Tests.AllianceScreenTests;
using Object = UnityEngine.Object;

namespace Security.Tests
{
    // The edit-profile screen PFF, opened by the HUD's profile button, with the client logged in
    // to the game server stand-in.
    public class EditProfileTests
    {
        // The screen's name button opens its name dialog KIF, which starts with the player's name;
        // a new name, once the server has checked it, can be confirmed, and the player's state
        // holds it and has used the free rename; the screen, shown again, holds the new name, and
        // so does the server's progress. The screen's avatar picker sets another avatar, and its
        // title bar's close leaves it.
        [Fact]
        public void TheProfileButtonsRenameThePlayerAndPickAnAvatar()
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
                    MFF view = Field<MFF>(screen, "IG");
                    Field<CGA>(view, "KA").OnPointerClick(new PointerEventData(null));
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
                    Assert.Equal("Wolfgang", Field<DFF>(view, "Z").AF);
                    Assert.Equal("Wolfgang", account.RXF.QA.Name);
                    Assert.Equal(0, account.RXF.QA.FreeRenames);

                    // The rename reaches the server, whose progress holds it once acknowledged.
                    var queued = (IEnumerable<OperationBase>)typeof(NTF).GetMethod("CJJ", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(account, null);
                    AllianceTests.RunUntil(() => !queued.Any());
                    var raw = GameServerTests.Connect(server);
                    GameServerTests.Ask<LoginResponse>(raw, GameServerTests.Login(PlayerPrefs.GetString("DeviceId"), PlayerPrefs.GetString("AuthToken")));
                    ProfileState held = GameServerTests.Ask<GetProgressResponse>(raw, new GetProgressRequest()).Progress.ProfileState;
                    raw.Close();
                    Assert.Equal("Wolfgang", held.Name);
                    Assert.Equal(0, held.FreeRenames);

                    // The avatar button opens the picker, a button for each avatar the client
                    // keeps; one taps to that avatar, and the picker's close button hides it.
                    Field<CGA>(view, "FA").OnPointerClick(new PointerEventData(null));
                    AllianceTests.RunUntil(() => Field<GameObject>(view, "CA").activeSelf);
                    NFF pick = Field<RectTransform>(view, "RA").GetComponentsInChildren<NFF>().Last();
                    pick.GetComponentInChildren<Button>().OnPointerClick(new PointerEventData(null));
                    Assert.Equal(Field<string>(pick, "avatarId"), account.RXF.QA.AvatarId);
                    Assert.NotEqual("profile_icon_02", account.RXF.QA.AvatarId);
                    HostLoop.RunFrame(1f / 30f);
                    Field<CGA>(view, "GA").OnPointerClick(new PointerEventData(null));
                    AllianceTests.RunUntil(() => !Field<GameObject>(view, "CA").activeSelf);

                    Field<Button>(Field<BGA>(Field<LRA>(view, "I"), "closeButton"), "SF").OnPointerClick(new PointerEventData(null));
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
