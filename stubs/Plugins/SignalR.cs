// Stand-in of the SignalR client pieces of the HTTP library (namespace SignalR) that the message classes
// in src/SignalR build on: hub, message contracts, callbacks and the JSON encoder.
using System;
using System.Collections.Generic;

namespace SignalR
{
    public enum MessageTypes
    {
        KeepAlive,
        Data,
        MethodCall,
        Result,
        Failure,
        Progress
    }

    public partial interface IServerMessage
    {
        MessageTypes Type { get; }

        void Parse(object data);
    }

    public partial interface IHubMessage
    {
        ulong InvocationId { get; }
    }

    public partial interface IJsonEncoder
    {
        string Encode(object obj);

        IDictionary<string, object> DecodeMessage(string json);
    }

    public partial class Hub
    {
        public Hub(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    // The original call is handed over as an object (it is a ClientMessage).
    public delegate void OnMethodResultDelegate(Hub hub, object originalMessage, IHubMessage result);

    public delegate void OnMethodFailedDelegate(Hub hub, object originalMessage, IHubMessage error);

    public delegate void OnMethodProgressDelegate(Hub hub, object originalMessage, IHubMessage progress);

    public static partial class Json
    {
        public static string Encode(object obj)
        {
            return JsonText.Write(obj);
        }

        public static object Decode(string json, ref bool success)
        {
            object result;
            success = JsonText.TryRead(json, out result);
            return result;
        }
    }
}
