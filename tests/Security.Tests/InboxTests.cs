using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using A;
using GameLogic;
using GameLogic.Inbox;
using GameLogic.Shop;
using Networking.Main;
using UnityEngine;
using Xunit;

namespace Security.Tests
{
    // InboxState holds mails by id: a mail delivered twice is kept once (a clash in content is
    // logged), reading lowers the unread count, and deleting removes it; ids not in the inbox are
    // ignored.
    public class InboxTests
    {
        [Fact]
        public void MailIsDeliveredOnceReadAndDeleted()
        {
            var inbox = new InboxState();
            inbox.Initialize(new HNF(), true);
            inbox.AA(new XFI("m1", 10, "Hello", "Body"));
            inbox.AA(new XFI("m1", 10, "Hello", "Body"));
            inbox.AA(new XFI("m2", 20, "Second", "Body"));
            Assert.Equal(2, inbox.KA().Count);
            Assert.Equal(2, inbox.Z);
            // The same id with other content keeps the first copy and logs the clash.
            var errors = new List<string>();
            UnityEngine.Application.LogCallback log = (text, trace, type) => errors.Add(text);
            UnityEngine.Application.logMessageReceived += log;
            inbox.AA(new XFI("m1", 10, "Changed", "Body"));
            UnityEngine.Application.logMessageReceived -= log;
            Assert.Equal("Hello", inbox.KA()[0].Title);
            Assert.Contains("Mail already exists in the inbox but the contents are different", errors);

            inbox.FA(new ReadMail { MailId = "m1" });
            inbox.FA(new ReadMail { MailId = "missing" });
            Assert.Equal(1, inbox.Z);

            inbox.JA(new DeleteMail { MailId = "m2" });
            Assert.Single(inbox.KA());
            Assert.Equal(0, inbox.Z);
        }

        // A gift mail arrives as a pending operation; applying it gives its gifts once, and the flag
        // saved with the state keeps a reloaded state from giving them again.
        [Fact]
        public void AGiftMailGivesItsGiftsOnce()
        {
            XNF config = GameServerTests.Config().Config.Logic;
            var game = new HNF(config, 1000L, UUF.FA(1));
            int gems = game.Gems;
            new IncomingMailOperation("p1", new RFI("gift", 1000L, "Gift", "Body", new List<CatalogueEntity> { new CatalogueEntity { Type = EntityType.Gem, Amount = 50 } })).Z(game);
            Assert.Equal(OperationResult.Ok, game.EI(new ApplyMail { MailId = "gift" }));
            Assert.Equal(gems + 50, game.Gems);

            HNF loaded = JOF.UA<HNF>(new NXF(JOF.DA(game, null).BF(false), -2, false, false));
            loaded.GI(config, false);
            Assert.True(Assert.Single(loaded.YF.KA()).Applied);
            Assert.Throws<CNF>(() => loaded.EI(new ApplyMail { MailId = "gift" }));
            Assert.Equal(gems + 50, loaded.Gems);
        }

        // The game server's mail file holds a gift mail for every player and a mail for another:
        // the client, logged in, lists the first, reads it and claims its gifts, once. The account,
        // logging in again, is sent no mail: the server holds the mail read and claimed.
        [Fact]
        public void AMailOfTheServersMailFileIsDeliveredOnceReadAndClaimed()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "[{\"title\": \"Gift\", \"body\": \"For you\", \"gifts\": [{\"type\": \"Gem\", \"amount\": 50}]},"
                + " {\"to\": \"Nobody\", \"title\": \"Other\", \"body\": \"Not for you\"}]");
            using (var server = new GameServer.Server(0, GameServerTests.Config(), false, file))
            {
                server.Start();
                try
                {
                    AllianceTests.LogIn(server);
                    ALA game = Object.FindObjectOfType<ALA>();
                    AllianceTests.RunUntil(() => game.RXF.YF.KA().Count > 0);
                    SFI mail = Assert.Single(game.RXF.YF.KA());
                    Assert.Equal("Gift", mail.Title);
                    int gems = game.RXF.Gems;
                    game.TQF(mail.Id);
                    game.UQF(mail.Id);
                    Assert.Throws<CNF>(() => game.UQF(mail.Id));
                    Assert.True(mail.Read);
                    Assert.Equal(gems + 50, game.RXF.Gems);

                    var queued = (IEnumerable<OperationBase>)typeof(NTF).GetMethod("CJJ", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(game, null);
                    AllianceTests.RunUntil(() => !queued.Any());
                    var again = GameServerTests.Connect(server);
                    GameServerTests.Ask<LoginResponse>(again, GameServerTests.Login(PlayerPrefs.GetString("DeviceId"), PlayerPrefs.GetString("AuthToken")));
                    // The next answer is the progress: no mail came between.
                    HNF held = GameServerTests.Ask<GetProgressResponse>(again, new GetProgressRequest()).Progress;
                    again.Close();
                    Assert.True(Assert.Single(held.YF.KA()).Applied);
                    Assert.Equal(gems + 50, held.Gems);
                }
                finally
                {
                    AllianceTests.LogOut();
                    File.Delete(file);
                }
            }
        }
    }
}
