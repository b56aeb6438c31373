/*
 * Adapts the static Json encoder and decoder to IJsonEncoder, and passes encoding straight
 * through.
 */
using System.Collections.Generic;

namespace SignalR
{
    public sealed class JsonLibWrapper : IJsonEncoder
    {
        public string Encode(object obj)
        {
            return Json.Encode(obj);
        }

        public IDictionary<string, object> DecodeMessage(string json)
        {
            // The result is null when the decoder leaves ok false, or when the decoded value is
            // not a string-keyed dictionary.
            bool ok = false; IDictionary<string, object> result = Json.Decode(json, ref ok) as IDictionary<string, object>;
            if (ok)
                return result;
            return null;
        }
    }
}
