/*
 * Plain text mail: it adds an optional link and reply address, can always be read and does nothing
 * to the user when applied. The parameterless constructor serves JSON loading; the other one
 * passes all four values to Mail.
 */
using GameLogic.UserSystem;
using GameLogicSupport.Json;
using JetBrains.Annotations;

namespace GameLogic.Inbox
{
    [PublicAPI]
    public sealed class TextMail : Mail
    {
        [Json(Optional = true)]
        public string Link;

        [Json(Optional = true)]
        public string ReplyTo;

        [UsedImplicitly]
        public TextMail()
        {
        }

        [PublicAPI]
        public TextMail(string subject, long creationTime, string link, string replyTo) :
            base(subject, creationTime, link, replyTo)
        {
        }

        public override MailType MailType
        {
            get { return MailType.Text; }
        }

        public override bool CanBeRead
        {
            get { return true; }
        }

        public override void Apply(User user)
        {
        }
    }
}
