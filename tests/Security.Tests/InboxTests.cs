using A;
using GameLogic.Inbox;
using Xunit;

namespace Security.Tests
{
    // InboxState holds mails by id: a mail delivered twice is kept once, reading lowers the unread
    // count, and deleting removes it; ids not in the inbox are ignored.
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

            inbox.FA(new TFI { MailId = "m1" });
            inbox.FA(new TFI { MailId = "missing" });
            Assert.Equal(1, inbox.Z);

            inbox.JA(new OFI { MailId = "m2" });
            Assert.Single(inbox.KA());
            Assert.Equal(0, inbox.Z);
        }
    }
}
