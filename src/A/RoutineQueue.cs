/*
 * Runs coroutines one at a time on a host MonoBehaviour. Run starts Execute only when nothing is
 * running; Execute dequeues one entry, waits for it and calls Run again for the next. Clear
 * empties the queue, zeroes _running and bumps _generation, so an entry still in progress does not
 * decrement the new count.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using JetBrains.Annotations;

namespace A {
    public sealed class RoutineQueue {
        private class Entry {
            public readonly string Description;
            public readonly IEnumerator Coroutine;

            public Entry(IEnumerator coroutine, string debug) {
                Coroutine   = coroutine;
                Description = debug;
            }
        }

        private readonly Queue<Entry> _queue = new Queue<Entry>();
        private          int          _running;
        private          int          _generation;

        public void Enqueue(string debug, IEnumerator coroutine) {
            _queue.Enqueue(new Entry(coroutine, debug));
        }

        public void Run(MonoBehaviour host) {
            // While an entry runs, extra Run calls do nothing.
            if (_queue.Count == 0 || _running > 0) {
                return;
            }
           host.StartCoroutine(Execute(host));
			// StartCoroutine runs Execute up to its first yield immediately, so _running is
			// already positive and this call returns at the guard.
			Run(host);
        }

        private IEnumerator Execute(MonoBehaviour host) {
            ++_running;
            var generation = _generation;

            var current = _queue.Dequeue();
            Debug.Log("Executing: " + current.Description);
            yield return host.StartCoroutine(current.Coroutine);
            // An entry started before Clear leaves _running alone, but Run below still starts
            // entries queued after the clear.
            if (generation == _generation) {
                --_running;
            }
            Run(host);
        }

        /// <summary>
        /// Clears one frame later; must be run as a coroutine.
        /// </summary>
        public IEnumerator ClearNextFrame() {
            yield return null;

            Clear();
        }

        public void Clear() {
            _queue.Clear();
            _running = 0;
            ++_generation;
        }

        public string DebugData() {
            var stringBuilder = new StringBuilder();
            stringBuilder.AppendLine("Routine Queue Debug Data Below");

            foreach (var entry in _queue) {
                stringBuilder.AppendLine(entry.Description);
            }

            return stringBuilder.ToString();
        }
    }
}
