using A;
using GameLogicSupport.Json;
using JetBrains.Annotations;

namespace GameLogic.Inbox
{
    /// <summary>
    /// A plain text mail: it can be read, and applying it grants nothing. It may carry a link to
    /// open or the id of a player to reply to.
    /// </summary>
    public sealed class XFI : SFI
    {
        [Json(Optional = true)] public string Link;
        [Json(Optional = true)] public string ReplyTo;

        [UsedImplicitly]
        public XFI()
        {
        }

        public XFI(string id, long serverTime, string title, string body) : base(id, serverTime, title, body)
        {
        }

        public override MailType MailType => MailType.Text;

        public override bool Applied => false;

        public override void Apply(HNF state)
        {
        }
    }
}
