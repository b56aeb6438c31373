/*
 * Client message asking the server to check a proposed player name.
 */
using GameLogicSupport.Json;

namespace Networking.Main
{
    public class CheckPlayerNameRequest : ClientToServerMessage
    {
        [Json]
        public string Name;
    }
}
