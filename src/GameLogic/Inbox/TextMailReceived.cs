using A;
using JetBrains.Annotations;

namespace GameLogic.Inbox
{
    /// <summary>
    /// A plain text mail: it can be read, and applying it grants nothing.
    /// </summary>
    public sealed class TextMailReceived : SFI
    {
        [UsedImplicitly]
        public TextMailReceived()
        {
        }

        public TextMailReceived(string id, long serverTime, string title, string body) : base(id, serverTime, title, body)
        {
        }

        public override MailType MailType => MailType.Text;

        public override bool Applied => false;

        public override void Apply(HNF state)
        {
        }
    }
}
