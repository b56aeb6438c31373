/*
 * Holds the Facebook login exchange: the client sends its Facebook id and auth token, and the
 * success reply returns the id, the full name and the friends as SocialFriend entries.
 */
using System.Collections.Generic;
using A;
using GameLogicSupport.Json;
using JetBrains.Annotations;

namespace Networking.Main
{
    public class FacebookLoginRequest : ClientToServerMessage
    {
        [Json]
        public string Id;
        [Json]
        public string AuthToken;
    }

    public class FacebookLoginOkResponse : ServerToClientMessage
    {
        [Json]
        public string Id;
        [Json]
        public string FullName;
        [Json]
        public List<SocialFriend> Friends;

        [UsedImplicitlyAttribute]
        public FacebookLoginOkResponse()
        {
        }

        [PublicAPI]
        public FacebookLoginOkResponse(string id, string fullName, List<SocialFriend> friends)
        {
            Id = id;
            FullName = fullName;
            Friends = friends;
        }
    }
}
