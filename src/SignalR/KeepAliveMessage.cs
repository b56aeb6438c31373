/*
 * Server message that only marks a keep-alive. It has no payload, so Parse ignores its data.
 */
namespace SignalR
{
    public sealed class KeepAliveMessage : IServerMessage
    {
        MessageTypes IServerMessage.Type
        {
            get
            {
                return MessageTypes.KeepAlive;
            }
        }

        void IServerMessage.Parse(object data)
        {
        }
    }
}
