/*
 * Queues client events in memory, rewrites a JSON copy under the tracing directory after each
 * change, and uploads the queue to the server in size-limited batches. Setup reloads any file left
 * by an earlier run, and TrackEvent appends events, including log messages passed through the
 * static overload. Update sends only when the relay is ready, no request is in flight and the
 * oldest event is at least a minute old. GetEvents then sends the front batch, and its response
 * callback removes that many events from the front. A logout clears the in-flight flag so a later
 * frame can send again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Networking.Main;
using UnityEngine;

namespace Quanta.Client.Mono
{
    public sealed class ClientEventQueue : SubMonoBehaviour
    {
        private static long _lastEventTimestamp;
        private static string _lastEventMessage;
        private static long _tick;
        private static ClientEventQueue _instance;
        /// <summary>
        /// Oldest event first; sending removes from the front.
        /// </summary>
        private readonly List<ClientEvent> Events = new List<ClientEvent>();
        /// <summary>
        /// Time of the oldest queued event; Update holds sends back until it is a minute old.
        /// </summary>
        private long _firstEventTimestamp;
        private bool _isGettingEvents;
        [Inject]
        private NetworkRelay Relay;

        private static readonly List<ClientEvent> _emptyList = new List<ClientEvent>();
        private static readonly BoolPref _enabled = new BoolPref("log_event_tracking", true);
        private static string FilePath
        {
            get { return System.IO.Path.Combine(AppPaths.TracingDir, "logEventQueue"); }
        }
        public static bool Enabled
        {
            get { return _enabled.Value; }
            set { _enabled.Value = value; }
        }
        public static ClientEventQueue Instance
        {
            get
            {
                return SingletonUtility.GetOrCreate(ref _instance);
            }
        }

        protected override void Setup()
        {
            if (Enabled)
            {
                StartLog();
                TrackEvent("app", LogType.Log.ToString(), "Starting, version " + BuildInfo.Version, null);
            }
        }

        [UsedImplicitly]
        private void OnEnable()
        {
            Relay.LoginStatusChanged += OnLogginStatusChanged;
        }

        public void TrackEvent(string category, string action, string label = null, Dictionary<string, string> properties = null)
        {
            var now = GameClock.Instance.NowInMs;
            // An empty queue restarts the one-minute wait from this event.
            if (Events.Count == 0)
            {
                _firstEventTimestamp = now;
            }
            // Capped at 500 events, and further events are dropped until a send frees room. A
            // labelled event whose label equals the last queued event's Message is dropped too, so
            // a repeated line is stored once in a row.
            if (Enabled && Events.Count < 500)
            {
                if (!string.IsNullOrEmpty(label) && Events.Count > 0 && Events.Last().Message == label)
                {
                    return;
                }
                Events.Add(new ClientEvent(category, action, now, label, properties));
                // The file is rewritten after every added event, so the queue survives a restart.
                UpdateFile();
            }
        }

        public static void TrackEvent(LogType logType, string logMessage, string logStackTrace = null)
        {
            if (!string.IsNullOrEmpty(logStackTrace))
            {
                // The stack trace follows the message after a newline, so one label holds both.
                logMessage = logMessage + "\n" + logStackTrace;
            }
            Instance.TrackEvent("app", logType.ToString(), logMessage, null);
        }

        [UsedImplicitly]
        private void Update()
        {
            if (!Enabled || !Relay.IsReadyToStart || _isGettingEvents || Events.Count == 0)
            {
                return;
            }

            // Don't start the sending process until we've had an event in the queue for at least 60 seconds
            if (GameClock.Instance.NowInMs - _firstEventTimestamp < 1 * 60 * 1000)
            {
                return;
            }

            GetEvents();
        }

        private void GetEvents()
        {
            // The count is taken now, so the callback removes only the events that were sent, even
            // if more were added meanwhile.
            var eventsToSend = GetEventsToSend();
            var eventCount = eventsToSend.Count;
            _isGettingEvents = true;
            Relay.Request<ClientEventsRequest, ClientEventsResponse>(new ClientEventsRequest { Events = eventsToSend },
                delegate
                {
                    RemoveSentEvents(eventCount);
                    _isGettingEvents = false;
                }, null);
        }

        public void RemoveSentEvents(int eventCount)
        {
            // A count of zero, or more than the queue holds, is ignored. The next oldest event's
            // timestamp restarts the wait, so an event already a minute old goes out on the next
            // frame.
            if (eventCount > 0 && eventCount <= Events.Count)
            {
                Events.RemoveRange(0, eventCount);
                if (Events.Count > 0)
                {
                    _firstEventTimestamp = Events[0].Timestamp;
                }
                UpdateFile();
            }
        }

        public List<ClientEvent> GetEventsToSend()
        {
            if (Events.Count == 0)
            {
                // A shared empty list; callers must not add to it.
                return _emptyList;
            }
            var list = new List<ClientEvent>(Events.Count);
            var size = 0;
            // Example: with sizes 40000, 30000 and 1000, the first is taken, then 70000 would pass
            // 65024, so the batch holds one event.
            foreach (var current in Events)
            {
                // Each batch stops at the first event that would push the total past 65024 size
                // units. An event larger than that is sent alone in its own batch.
                if (list.Count > 0 && size + current.Size > 65024)
                {
                    break;
                }
                size += current.Size;
                list.Add(current);
            }
            return list;
        }

        public void StartLog()
        {
            // The queue is rebuilt from the file alone, and anything queued before is discarded.
            Events.Clear();
            if (System.IO.File.Exists(FilePath))
            {
                try
                {
                    var fromJson = new JsonNode(System.IO.File.ReadAllText(FilePath), -2, false, false);
                    // A file with no items, or one that fails to parse, leaves the queue empty; a
                    // parse failure is only logged.
                    if (fromJson.Items != null)
                    {
                        Events.AddRange(JsonSerialization.FromJson<List<ClientEvent>>(fromJson));
                    }
                    if (Events.Count > 0)
                    {
                        _firstEventTimestamp = Events[0].Timestamp;
                    }
                }
                catch (Exception obj)
                {
                    Debug.LogError("Unexpected exception loading event queue file: " + obj);
                }
            }
        }

        public void UpdateFile()
        {
            try
            {
                // Write failures are only logged, so the in-memory queue stays intact while the
                // file may fall behind.
                var text = JsonSerialization.ToJson(Events, null);
                System.IO.File.WriteAllText(FilePath, text.ToString());
            }
            catch (Exception obj)
            {
                Debug.LogError("Unexpected exception writing event queue file: " + obj);
            }
        }

        private void OnLogginStatusChanged(bool started)
        {
            // Clearing the flag on logout lets Update start a new send after the next login.
            // Events are removed only when a response arrives, so unsent ones stay queued.
            if (!started)
            {
                _isGettingEvents = false;
            }
        }
    }
}
