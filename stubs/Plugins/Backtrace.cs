// Stand-in of the two Backtrace Unity SDK types that src/Backtrace builds on (Backtrace.Unity.Model):
// the hash-set contract and the JSON record a JsonHash can track.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Backtrace.Unity.Model
{
    public partial interface ISerializableHashSet<TValue> : ICollection<TValue>
    {
    }
}

namespace Backtrace.Unity.Model.JsonData
{
    // An object or array being built value by value; ToString gives its JSON text.
    public partial class JsonSerializableRecord
    {
        public enum Type
        {
            Object,
            Array,
            Null
        }

        private readonly List<KeyValuePair<string, object>> entries = new List<KeyValuePair<string, object>>();

        public JsonSerializableRecord(Type type)
        {
            RecordType = type;
        }

        public Type RecordType { get; private set; }

        public void Add(string key, bool value)
        {
            AddEntry(key, value);
        }

        public void Add(string key, int value)
        {
            AddEntry(key, value);
        }

        public void Add(string key, long value)
        {
            AddEntry(key, value);
        }

        public void Add(string key, float value)
        {
            AddEntry(key, value);
        }

        public void Add(string key, string value)
        {
            AddEntry(key, value);
        }

        public void Add(string key, JsonSerializableRecord value)
        {
            AddEntry(key, value);
        }

        public void Add(bool value)
        {
            AddEntry(null, value);
        }

        public void Add(int value)
        {
            AddEntry(null, value);
        }

        public void Add(long value)
        {
            AddEntry(null, value);
        }

        public void Add(float value)
        {
            AddEntry(null, value);
        }

        public void Add(string value)
        {
            AddEntry(null, value);
        }

        public void Add(JsonSerializableRecord value)
        {
            AddEntry(null, value);
        }

        private void AddEntry(string key, object value)
        {
            entries.Add(new KeyValuePair<string, object>(key, value));
        }

        public override string ToString()
        {
            if (RecordType == Type.Null)
            {
                return "null";
            }
            StringBuilder sb = new StringBuilder();
            bool isObject = RecordType == Type.Object;
            sb.Append(isObject ? '{' : '[');
            for (int i = 0; i < entries.Count; i++)
            {
                if (i > 0)
                {
                    sb.Append(',');
                }
                if (isObject)
                {
                    sb.Append(JsonText.Write(entries[i].Key ?? string.Empty)).Append(':');
                }
                object value = entries[i].Value;
                sb.Append(value is JsonSerializableRecord ? value.ToString() : JsonText.Write(value));
            }
            sb.Append(isObject ? '}' : ']');
            return sb.ToString();
        }
    }
}
