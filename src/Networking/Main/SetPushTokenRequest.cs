/*
 * Client messages to register a push token with its language and platform flag, or to remove the
 * push data.
 */
using GameLogicSupport.Json;

namespace Networking.Main
{
    public class SetPushDataRequest : ClientToServerMessage
    {
        [Json]
        public string Token;
        [Json]
        public string Language;
        [Json(Optional = true)]
        public bool IsAndroid;
    }

    public class RemovePushDataRequest : ClientToServerMessage
    {
    }
}
