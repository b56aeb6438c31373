// Stand-in of Unity's coroutine types (Coroutine, YieldInstruction, WaitForSeconds, WaitForSecondsRealtime,
// CustomYieldInstruction, AsyncOperation) and the scheduler that steps running coroutines once a frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class YieldInstruction
    {
    }

    public sealed partial class WaitForSeconds : YieldInstruction
    {
        internal float m_seconds;

        public WaitForSeconds(float seconds)
        {
            m_seconds = seconds;
        }
    }

    public abstract partial class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    // Real time here is the unscaled time the host loop advances.
    public partial class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private float m_waitUntil;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
            m_waitUntil = Time.realtimeSinceStartup + time;
        }

        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get { return Time.realtimeSinceStartup < m_waitUntil; }
        }
    }

    public partial class AsyncOperation : YieldInstruction
    {
        private bool m_isDone;
        private Action<AsyncOperation> m_completed;

        public bool isDone
        {
            get { return m_isDone; }
        }

        public float progress
        {
            // Jumps from 0 to 1 here; Unity reports progress in between and holds at 0.9 while
            // allowSceneActivation is false.
            get { return m_isDone ? 1f : 0f; }
        }

        public bool allowSceneActivation { get; set; } = true;

        public int priority { get; set; }

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (m_isDone)
                {
                    value(this);
                }
                else
                {
                    m_completed += value;
                }
            }
            remove
            {
                m_completed -= value;
            }
        }

        internal void Complete()
        {
            if (m_isDone)
            {
                return;
            }
            m_isDone = true;
            Action<AsyncOperation> callback = m_completed;
            m_completed = null;
            if (callback != null)
            {
                callback(this);
            }
        }
    }

    public sealed partial class Coroutine : YieldInstruction
    {
        private static readonly List<Coroutine> s_running = new List<Coroutine>();

        internal MonoBehaviour m_owner;
        internal IEnumerator m_routine;
        internal bool m_finished;
        private object m_waitFor;
        private int m_resumeFrame;
        private float m_resumeTime;
        private Coroutine m_child;
        private Coroutine m_parent;

        private Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_owner = owner;
            m_routine = routine;
        }

        // Starts a routine: it runs at once up to its first yield.
        internal static Coroutine Begin(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(owner, routine);
            owner.m_coroutines.Add(coroutine);
            s_running.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        internal void Stop()
        {
            if (m_finished)
            {
                return;
            }
            m_finished = true;
            s_running.Remove(this);
            m_owner.m_coroutines.Remove(this);
            if (m_child != null)
            {
                m_child.Stop();
            }
        }

        internal static void Clear()
        {
            s_running.Clear();
        }

        // Runs the routine until it yields something to wait for, or ends.
        private void Step()
        {
            while (!m_finished)
            {
                bool more;
                try
                {
                    more = m_routine.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                }
                if (m_finished)
                {
                    return;
                }
                if (!more)
                {
                    Stop();
                    return;
                }
                object yielded = m_routine.Current;
                m_waitFor = yielded;
                m_child = null;
                m_resumeFrame = Time.frameCount + 1;
                WaitForSeconds seconds = yielded as WaitForSeconds;
                if (seconds != null)
                {
                    m_resumeTime = Time.time + seconds.m_seconds;
                    return;
                }
                Coroutine inner = yielded as Coroutine;
                if (inner != null)
                {
                    if (inner.m_finished)
                    {
                        continue;
                    }
                    return;
                }
                IEnumerator nested = yielded as IEnumerator;
                if (nested != null && !(yielded is CustomYieldInstruction))
                {
                    m_child = Begin(m_owner, nested);
                    m_child.m_parent = this;
                    m_waitFor = m_child;
                    if (m_child.m_finished)
                    {
                        continue;
                    }
                    return;
                }
                return;
            }
        }

        private bool IsWaiting()
        {
            object waitFor = m_waitFor;
            if (waitFor is WaitForSeconds)
            {
                return Time.frameCount < m_resumeFrame || Time.time < m_resumeTime;
            }
            if (waitFor is Coroutine)
            {
                return !((Coroutine)waitFor).m_finished;
            }
            if (waitFor is AsyncOperation)
            {
                return !((AsyncOperation)waitFor).isDone;
            }
            if (Time.frameCount < m_resumeFrame)
            {
                return true;
            }
            CustomYieldInstruction custom = waitFor as CustomYieldInstruction;
            return custom != null && custom.keepWaiting;
        }

        // Steps every running coroutine whose wait is over (once a frame, after Update).
        internal static void TickAll()
        {
            foreach (Coroutine coroutine in s_running.ToArray())
            {
                if (coroutine.m_finished)
                {
                    continue;
                }
                MonoBehaviour owner = coroutine.m_owner;
                if (owner.m_destroyed || owner.m_gameObject is null || !owner.m_gameObject.activeInHierarchy)
                {
                    coroutine.Stop();
                    continue;
                }
                if (!coroutine.IsWaiting())
                {
                    coroutine.Step();
                    // A routine waiting on a nested one that just ended goes on in the same frame.
                    for (Coroutine c = coroutine; c.m_finished && c.m_parent != null && !c.m_parent.m_finished
                        && ReferenceEquals(c.m_parent.m_waitFor, c); c = c.m_parent)
                    {
                        c.m_parent.Step();
                    }
                }
            }
        }
    }
}
