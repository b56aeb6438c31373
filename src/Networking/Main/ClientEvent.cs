/*
 * Describes a client event with category, type, timestamp, an optional message and optional
 * details, serialized under short field names. The full constructor computes an estimated Size and
 * trims the data to keep that estimate within 64 * 1024 - 256 = 65280. If the message would exceed
 * it, the message is cut; if the details would exceed it, the whole dictionary is dropped.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using GameLogicSupport.Json;

namespace Networking.Main
{
    public class ClientEvent
    {
        public static int MaxBatchSize;

        [Json]
        private string _c; // category

        [Json]
        private string _t; // type

        [Json]
        private long _ts; // timestamp

        [Json(Optional = true)]
        private string _msg; // message

        [Json(Optional = true)]
        private Dictionary<string, string> _dt; // details

        [UsedImplicitly]
        public ClientEvent()
        {
        }

        public ClientEvent(string category, string eventType, long timestampMillis, string message, Dictionary<string, string> details)
        {
            _c = category;
            _t = eventType;
            _ts = timestampMillis;
            _msg = message;
            _dt = details;
            ForceSizeLimits();
        }

        public string Category { get { return _c; } }

        public string EventType { get { return _t; } }

        public long Timestamp { get { return _ts; } }

        public string Message { get { return _msg; } }

        public Dictionary<string, string> Details {
            get { return _dt; }
            set { _dt = value; }
        }

        /// <summary>
        /// Assigned only in ForceSizeLimits, so it stays 0 after the parameterless constructor and
        /// is not recomputed when Details is set.
        /// </summary>
        public int Size { get; private set; }

        /// Call this to force size limits and adjust system size measurement on client side
        private void ForceSizeLimits()
        {
            // Example: category "ui" and type "tap" give 2 + 3 + 4 + 64 = 73.
            Size = _c.Length + _t.Length + 4 + 64; // 64 is 2x 32-byte field overhead in Couchbase

            if (_msg != null)
            {
                // Message characters count twice. With Size 73, a message that is too long is cut
                // to (65280 - 73) / 2 = 32603 characters, and Size is set to the limit.
                int newSize = Size + _msg.Length * 2;
                if (newSize > 64 * 1024 - 256)
                {
                    _msg = _msg.Substring(0, ((64 * 1024 - 256) - Size) / 2);
                    newSize = 64 * 1024 - 256;
                }
                Size = newSize;
            }

            if (_dt != null)
            {
                int newSize = Size;
                foreach (var d in _dt)
                {
                    // Each pair adds 16 plus its key and value lengths, counted once each.
                    newSize += 16; // base overhead per key-value-pair
                    newSize += d.Key.Length;
                    newSize += d.Value.Length;
                    if (newSize > 64 * 1024 - 256)
                    {
                        // The whole dictionary is dropped, not just the remaining pairs, and Size
                        // is pinned to the limit.
                        _dt = null;
                        newSize = 64 * 1024 - 256;
                        break;
                    }
                }
                Size = newSize;
            }
        }
    }
}
