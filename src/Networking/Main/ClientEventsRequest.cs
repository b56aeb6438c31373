/*
 * Client message carrying a batch of client events to the server, answered by an empty response.
 */
using System.Collections.Generic;
using GameLogicSupport.Json;

namespace Networking.Main
{
    public class ClientEventsRequest : ClientToServerMessage
    {
        [Json]
        public List<ClientEvent> Events;
    }

    public class ClientEventsResponse : ServerToClientMessage
    {
        // No return value needed.
    }
}
