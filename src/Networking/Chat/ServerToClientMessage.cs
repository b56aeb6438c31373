/*
 * Defines the messages a chat server sends to clients, tagged by class name through Frame like the
 * client messages. AckResponse and ErrorResponse carry one string and override ToString to include
 * it. ServerChatRequest carries a chat line with sender details and two optional fields.
 * _typesByTag is built from the four listed types, so a new response type has to be added there.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using GameLogicSupport;
using GameLogicSupport.Json;

namespace Networking.Chat
{
    public class ServerToClientMessage
    {
        [UsedImplicitly]
        private static Dictionary<object, Type> _typesByTag = new[]
        {
            typeof(AckResponse),
            typeof(ErrorResponse),
            typeof(ServerChatRequest),
            typeof(PingResponse)
        }.ToDictionary();

        [Json(TypeTag = true)]
        public string Frame
        {
            get
            {
                // The tag is the runtime class name, for example "ErrorResponse".
                return GetType().Name;
            }
        }

        public override string ToString()
        {
            return Frame;
        }
    }

    public class AckResponse : ServerToClientMessage
    {
        [Json] public string Ref;

        /// <summary>
        /// Parameterless constructor marked UsedImplicitly; it leaves Ref null.
        /// </summary>
        [UsedImplicitly] public AckResponse()
        {
        }

        public AckResponse(string @ref)
        {
            Ref = @ref;
        }

        public override string ToString()
        {
            // Example output: "AckResponse, Ref: 42".
            return string.Format("{0}, Ref: {1}", base.ToString(), Ref);
        }
    }

    public class ErrorResponse : ServerToClientMessage
    {
        [Json]
        public string Code;

        [UsedImplicitly]
        public ErrorResponse()
        {
        }

        public ErrorResponse(string code)
        {
            Code = code;
        }

        public override string ToString()
        {
            // Example output: "ErrorResponse, Code: x"; a null Code formats as an empty string.
            return string.Format("{0}, Code: {1}", base.ToString(), Code);
        }
    }

    public class ServerChatRequest : ServerToClientMessage
    {
        [Json]
        public long Time;

        [Json]
        public string Name;

        [Json]
        public string PlayerId;

        [Json]
        public string AvatarId;

        [Json]
        public string Text;

        /// <summary>
        /// AllianceId and Developer are marked Optional, unlike the other five fields.
        /// </summary>
        [Json(Optional = true)]
        public int AllianceId;

        [Json(Optional = true)]
        public bool Developer;

        [UsedImplicitly]
        public ServerChatRequest()
        {
        }

        /// <summary>
        /// Copies all seven values as given; no value is checked or changed.
        /// </summary>
        public ServerChatRequest(long time, string name, string playerId, string avatarId, string text, int allianceId, bool developer)
        {
            Time = time;
            Name = name;
            PlayerId = playerId;
            AvatarId = avatarId;
            Text = text;
            AllianceId = allianceId;
            Developer = developer;
        }
    }

    /// <summary>
    /// Carries no fields; only its Frame tag is sent.
    /// </summary>
    public class PingResponse : ServerToClientMessage
    {
    }
}
