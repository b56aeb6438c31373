/*
 * Parses a JSON text into a dictionary and copies four fields, sid, upgrades, pingInterval and
 * pingTimeout, into read-only properties. AR reports every failure as false instead of throwing. A
 * failed decode is signalled by the flag, and any exception from the lookup helpers is caught,
 * such as a missing key or a wrong value type. Fields are assigned in order, so after a failure
 * the earlier properties may already hold new values.
 */
using System;
using System.Collections.Generic;

namespace A
{
    public sealed class EDR
    {
        private string sid;
        public string Sid
        {
            get
            {
                return this.sid;
            }
            private set
            {
                this.sid = value;
            }
        }

        private List<string> upgrades;
        public List<string> Upgrades
        {
            get
            {
                return this.upgrades;
            }
            private set
            {
                this.upgrades = value;
            }
        }

        private TimeSpan pingInterval;
        public TimeSpan PingInterval
        {
            get
            {
                return this.pingInterval;
            }
            private set
            {
                this.pingInterval = value;
            }
        }

        private TimeSpan pingTimeout;
        public TimeSpan PingTimeout
        {
            get
            {
                return this.pingTimeout;
            }
            private set
            {
                this.pingTimeout = value;
            }
        }

        public bool AR(string json)
        {
            bool flag = false;
            // If the decoded value is not a dictionary, dictionary is null, so the first lookup
            // throws and the catch below turns that into false.
            Dictionary<string, object> dictionary = SignalR.Json.Decode(json, ref flag) as Dictionary<string, object>;

            if (!flag)
                return false;

            try
            {
                this.Sid = EDR.GetString(dictionary, "sid");
                this.Upgrades = EDR.GetStringList(dictionary, "upgrades");
                // Numbers arrive as doubles counted in milliseconds, so a pingInterval of 25000
                // becomes a 25 second TimeSpan.
                this.PingInterval = TimeSpan.FromMilliseconds((double)EDR.GetInt(dictionary, "pingInterval"));
                this.PingTimeout = TimeSpan.FromMilliseconds((double)EDR.GetInt(dictionary, "pingTimeout"));
            }
            catch
            {
                return false;
            }

            return true;
        }

        private static object Get(Dictionary<string, object> from, string key)
        {
            object result;
            if (!from.TryGetValue(key, out result))
            {
                throw new Exception(string.Format("Can't get {0} from Handshake data!", key));
            }
            return result;
        }

        private static string GetString(Dictionary<string, object> from, string key)
        {
            return EDR.Get(from, key) as string;
        }

        private static List<string> GetStringList(Dictionary<string, object> from, string key)
        {
            // A value that is not a list gives null here, so list.Count throws; entries that are
            // not strings are skipped rather than failing the parse.
            List<object> list = EDR.Get(from, key) as List<object>;
            List<string> list2 = new List<string>(list.Count);
            for (int i = 0; i < list.Count; i++)
            {
                string text = list[i] as string;
                if (text != null)
                {
                    list2.Add(text);
                }
            }
            return list2;
        }

        private static int GetInt(Dictionary<string, object> from, string key)
        {
            // Unboxes a double and truncates it, so 2.9 becomes 2; a value boxed as any other type
            // throws.
            return (int)((double)EDR.Get(from, key));
        }
    }
}
