/*
 * Defines the messages a chat client sends. Each is serialized with a Frame type tag equal to its
 * runtime class name. The static _typesByTag table is built with ToDictionary from the four listed
 * types, so a new message class has to be added to that array to appear in it.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using GameLogicSupport;
using GameLogicSupport.Json;

namespace Networking.Chat
{
    public class ClientToServerMessage
    {
        [UsedImplicitly]
        private static Dictionary<object, Type> _typesByTag = new[]
        {
            typeof(LoginRequest),
            typeof(ClientChatRequest),
            typeof(RefreshAvatarRequest),
            typeof(PingRequest)
        }.ToDictionary();

        [Json(TypeTag = true)]
        public string Frame
        {
            get
            {
                // Uses the runtime subclass name, for example "LoginRequest", so renaming a class
                // changes its tag.
                return GetType().Name;
            }
        }

        public override string ToString()
        {
            return Frame;
        }
    }

    public class LoginRequest : ClientToServerMessage
    {
        public static readonly string FrameId = typeof(LoginRequest).GetTypeTag();

        [Json] public string DeviceId;

        [Json] public string AuthToken;

        [Json] public string Language;
    }

    public class ClientChatRequest : ClientToServerMessage
    {
        [Json]
        public string Text;

        [Json(Optional = true)]
        public bool IsAlliance;
    }

    /// <summary>
    /// Carries no fields; only its Frame tag is sent.
    /// </summary>
    public class RefreshAvatarRequest : ClientToServerMessage
    {
    }

    public class PingRequest : ClientToServerMessage
    {
    }
}
