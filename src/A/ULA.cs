using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace A {
    /// <summary>
    /// A task: a routine stepped as a coroutine of its owner, nested routines included, with
    /// actions that run once when it ends or is stopped. Current is the task being stepped.
    /// </summary>
    public sealed class ULA {
        private readonly IEnumerator routine;
        private readonly List<Action> finalActions = new List<Action>();
        private bool stopped;
        private bool finished;

        public readonly string GA;

        public readonly SLA[] Tags;

        public static ULA Current { get; private set; }

        public ULA(string name, IEnumerator routine, SLA[] tags) {
            GA = name;
            this.routine = routine;
            Tags = tags;
        }

        /// <summary>
        /// True until the routine ends or the task is stopped.
        /// </summary>
        public bool WA {
            get { return !finished; }
        }

        /// <summary>
        /// Runs the action when the task ends or is stopped.
        /// </summary>
        public void XA(Action action) {
            finalActions.Add(action);
        }

        public void Stop() {
            stopped = true;
            Finish();
        }

        public IEnumerator Run() {
            var stack = new Stack<IEnumerator>();
            stack.Push(routine);
            while (stack.Count > 0 && !stopped) {
                IEnumerator top = stack.Peek();
                ULA previous = Current;
                Current = this;
                bool moved;
                try {
                    moved = top.MoveNext();
                } catch {
                    Current = previous;
                    Finish();
                    throw;
                }
                Current = previous;
                if (!moved) {
                    stack.Pop();
                    continue;
                }
                var nested = top.Current as IEnumerator;
                if (nested != null) {
                    stack.Push(nested);
                    continue;
                }
                yield return top.Current;
            }
            Finish();
        }

        private void Finish() {
            if (finished) {
                return;
            }
            finished = true;
            foreach (Action action in finalActions) {
                BOF.I(action);
            }
        }

        /// <summary>
        /// Calls step each frame with the progress from 0 to 1 over the duration in seconds, and
        /// last with 1.
        /// </summary>
        public static IEnumerator LA(float duration, Action<float> step) {
            float elapsed = 0f;
            while (elapsed < duration) {
                step(elapsed / duration);
                yield return null;
                elapsed += Time.deltaTime;
            }
            step(1f);
        }

        /// <summary>
        /// Calls the action after the delay in seconds.
        /// </summary>
        public static IEnumerator QA(float delay, Action action) {
            yield return new WaitForSeconds(delay);
            action();
        }
    }
}
