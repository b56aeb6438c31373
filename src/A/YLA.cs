using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace A {
    /// <summary>
    /// Starts tasks (ULA) as coroutines of their owner and keeps the running ones, so that the ones
    /// carrying a tag (SLA) can be found and stopped.
    /// </summary>
    public static class YLA {
        private static readonly List<ULA> running = new List<ULA>();

        /// <summary>
        /// True while a task's routine is being stepped.
        /// </summary>
        public static bool JA {
            get { return ULA.Current != null; }
        }

        public static ULA CA(string name, MonoBehaviour owner, IEnumerator routine, params SLA[] tags) {
            var task = new ULA(name, routine, tags ?? new SLA[0]);
            running.RemoveAll(t => !t.WA);
            running.Add(task);
            owner.StartCoroutine(task.Run());
            return task;
        }

        /// <summary>
        /// Stops every running task that carries the tag.
        /// </summary>
        public static void GA(SLA tag) {
            foreach (var task in running.ToArray()) {
                if (task.WA && Array.IndexOf(task.Tags, tag) >= 0) {
                    task.Stop();
                }
            }
            running.RemoveAll(t => !t.WA);
        }

        public static bool WA(SLA tag) {
            foreach (var task in running) {
                if (task.WA && Array.IndexOf(task.Tags, tag) >= 0) {
                    return true;
                }
            }
            return false;
        }
    }
}
