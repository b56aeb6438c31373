using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using A;
using GameLogic.Inbox;
using GameLogic.Shop;
using Host;
using Networking.Main;
using UI.Elements;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static Security.Tests.AllianceScreenTests;
using Object = UnityEngine.Object;

namespace Security.Tests
{
    // The inbox InboxMenu and the read-mail dialog, opened as the program opens them, with the client
    // logged in.
    public class InboxScreenTests
    {
        private static void Tap(XHA button)
        {
            ((CGA)button).OnPointerClick(new PointerEventData(null));
        }

        // A gift mail the server delivers as a pending operation shows in the inbox, which the
        // HUD's inbox button opens, with its title and the unread mark; a tap on it opens the
        // mail, which reads it, and its claim button gives the gifts once.
        [Fact]
        public void TheInboxListsADeliveredMailThatOpensReadAndGivesItsGiftsOnce()
        {
            try
            {
                UXA screens = ScreenStackTests.LogIn(GameServerTests.Config());
                ALA game = Object.FindObjectOfType<ALA>();
                int gems = game.RXF.Gems;
                var mail = new RFI("gift", 1000L, "Gift", "Body", new List<CatalogueEntity> { new CatalogueEntity { Type = EntityType.Gem, Amount = 50 } });
                // The notification as the network hands it to the connection's message router.
                object router = Field<object>(Object.FindObjectOfType<ServerConnection>(), "_mainRouter");
                router.GetType().GetMethod("Dispatch").Invoke(router, new object[] { new PendingOperationsNotification(new List<PendingOperation> { new IncomingMailOperation("p1", mail) }) });

                Tap(Field<XHA>(screens.MHF, "KAA"));
                InboxMessages view = Assert.IsType<InboxMenu>(screens.ZHF).XMA.GetComponent<InboxMessages>();
                HostLoop.RunFrame(1f / 30f);
                InboxMessageCell cell = Assert.Single(view.GetComponentsInChildren<InboxMessageCell>());
                Assert.Equal("Gift", Text(Field<AYA>(cell, "m_Title")));
                Assert.True(Field<GameObject>(cell, "readBanner").activeSelf);
                Assert.Equal("1", Text(Field<AYA>(view, "m_UnreadMailsCount")));

                Tap(cell.Button);
                ReadMailDialog dialog = Assert.IsType<PXA>(screens.ZHF).GetComponentInChildren<ReadMailDialog>(true);
                Assert.Equal("Gift", Text(Field<AYA>(dialog, "m_Title")));
                SFI held = Assert.Single(game.RXF.YF.KA());
                Assert.True(held.Read);
                Assert.Equal(0, game.RXF.YF.Z);

                // The claim gives the gifts and deletes the mail; the inbox, shown again, is empty.
                Assert.Single(dialog.WA).LF();
                Assert.Equal(gems + 50, game.RXF.Gems);
                Assert.Empty(game.RXF.YF.KA());
                Assert.IsType<InboxMenu>(screens.ZHF);
                HostLoop.RunFrame(1f / 30f);
                Assert.Empty(view.GetComponentsInChildren<InboxMessageCell>());
                Assert.True(Field<GameObject>(view, "m_EmptyHint").activeSelf);
                // Each step went through the game service, queued for the server in order.
                var queued = (IEnumerable<OperationBase>)typeof(NTF).GetMethod("CJJ", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(game, null);
                Assert.Equal(new[] { typeof(ApplyPendingOperationsOperation), typeof(ReadMail), typeof(ApplyMail), typeof(DeleteMail) }, queued.Select(operation => operation.GetType()));
            }
            finally
            {
                ScreenStackTests.Forget();
                HostLoop.Reset();
            }
        }
    }
}
