/*
 * Kinds of inbox mail, each used by its mail class as a type tag.
 */
namespace GameLogic.Inbox
{
    public enum MailType
    {
        Text,
        Donation,
    }
}
