/*
 * Typed forms of the messages a server sends. Each implements IServerMessage, reports a fixed
 * MessageTypes value, and fills its privately set properties in Parse from decoded data. Every
 * type except DataMessage reads one-letter keys from a string-keyed dictionary. Result, failure
 * and progress messages also implement IHubMessage, and each carries a UInt64 invocation id parsed
 * from text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace SignalR
{
    public sealed class DataMessage : IServerMessage
    {
        MessageTypes IServerMessage.Type
        {
            get
            {
                return MessageTypes.Data;
            }
        }

        /// <summary>
        /// Keeps the decoded payload exactly as given, with no checks or conversion.
        /// </summary>
        void IServerMessage.Parse(object data)
        {
            Data = data;
        }

        public object Data { get; private set; }
    }

    public sealed class MethodCallMessage : IServerMessage
    {
        MessageTypes IServerMessage.Type
        {
            get
            {
                return MessageTypes.MethodCall;
            }
        }

        /// <summary>
        /// Keys H, M and A must be present, and A must be enumerable. S is optional, and State
        /// stays null when S is absent or is not a dictionary.
        /// </summary>
        void IServerMessage.Parse(object data)
        {
            IDictionary<string, object> dict = data as IDictionary<string, object>;
            Hub = dict["H"].ToString();
            Method = dict["M"].ToString();

            List<object> args = new List<object>();
            // Copies the items into a new list and then into an array, so a two-item A yields a
            // two-element Arguments that does not share storage with the source collection.
            foreach (var item in dict["A"] as IEnumerable)
            {
                args.Add(item);
            }

            Arguments = args.ToArray();

            object value;
            if (dict.TryGetValue("S", out value))
            State = value as IDictionary<string, object>;
        }

        public string Hub { get; private set; }
        public string Method { get; private set; }
        public object[] Arguments { get; private set; }
        public IDictionary<string, object> State { get; private set; }
    }

    public sealed class ResultMessage : IServerMessage, IHubMessage
    {
        MessageTypes IServerMessage.Type
        {
            get
            {
                return MessageTypes.Result;
            }
        }

        void IServerMessage.Parse(object data)
        {
            IDictionary<string, object> dict = data as IDictionary<string, object>;
            // The id is parsed from its string form, so a decoded number 5 or the text "5" both
            // give 5.
            InvocationId = UInt64.Parse(dict["I"].ToString());

            object value;
            // R is optional. When it is missing, ReturnValue stays null, which cannot be told
            // apart from a method that returned null.
            if (dict.TryGetValue("R", out value))
                ReturnValue = value;
            if (dict.TryGetValue("S", out value))
                State = value as IDictionary<string, object>;
        }

        public UInt64 InvocationId { get; private set; }
        public object ReturnValue { get; private set; }
        public IDictionary<string, object> State { get; private set; }
    }

    public sealed class FailureMessage : IServerMessage, IHubMessage
    {
        MessageTypes IServerMessage.Type
        {
            get
            {
                return MessageTypes.Failure;
            }
        }

        void IServerMessage.Parse(object data)
        {
            IDictionary<string, object> dict = data as IDictionary<string, object>;
            InvocationId = UInt64.Parse(dict["I"].ToString());

            object value;
            if (dict.TryGetValue("E", out value))
                ErrorMessage = value.ToString();
            if (dict.TryGetValue("H", out value))
                IsHubError = (int.Parse(value.ToString()) == 1) && true;
            if (dict.TryGetValue("D", out value))
                AdditionalData = value as IDictionary<string, object>;
            if (dict.TryGetValue("T", out value))
                StackTrace = value.ToString();
            if (dict.TryGetValue("S", out value))
                State = value as IDictionary<string, object>;
        }

        public UInt64 InvocationId { get; private set; }
        public bool IsHubError { get; private set; }
        public string ErrorMessage { get; private set; }
        public IDictionary<string, object> AdditionalData { get; private set; }
        public string StackTrace { get; private set; }
        public IDictionary<string, object> State { get; private set; }
    }

    public sealed class ProgressMessage : IServerMessage, IHubMessage
    {
        MessageTypes IServerMessage.Type
        {
            get
            {
                return MessageTypes.Progress;
            }
        }

        void IServerMessage.Parse(object data)
        {
            // Progress fields are nested one level down. For {P:{I:3,D:0.5}}, InvocationId is 3
            // and Progress is 0.5.
            IDictionary<string, object> dict = data as IDictionary<string, object>,
                progress = dict["P"] as IDictionary<string, object>;

            InvocationId = UInt64.Parse(progress["I"].ToString());
            Progress = double.Parse(progress["D"].ToString());
        }

        public UInt64 InvocationId { get; private set; }
        public double Progress { get; private set; }
    }
}
