/*
 * Chat message kinds: user, system, guidelines and three join request states.
 */
namespace A
{
    public enum ChatMessageType
    {
        User,
        System,
        Guidelines,
        PendingJoinRequest,
        AcceptedJoinRequest,
        RejectedJoinRequest
    }
}
