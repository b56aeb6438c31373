/*
 * Empty client request and empty server reply, both with no fields.
 */
using GameLogicSupport.Json;

namespace Networking.Main
{
    public class PingRequest : ClientToServerMessage
    {
    }

    public class PingResponse : ServerToClientMessage
    {
    }
}
