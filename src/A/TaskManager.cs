using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using JetBrains.Annotations;
using UnityEngine;
using Object = UnityEngine.Object;

namespace A
{
    /// <summary>
    /// A component to split up an IEnumerator across multiple frames without a Coroutine. At most 512 tasks can be
    /// queued at once.
    /// </summary>
    public sealed class TaskManager : MonoBehaviour
    {
        #region Interface

        /// <summary>
        /// Returns whether, at the current time, the code is being executed inside a Task.
        /// </summary>
        public static bool JA
        {
            // Current is put back to the previous task after every step, so this is true only while a task's
            // code is running.
            get { return TaskObject.Current != TaskObject.Default; }
        }

        /// <summary>
        /// Starts a new Task for the given IEnumerator, with a name to be passed along with it.
        /// </summary>
        /// <param name="name">The name for the task that's about to be created.</param>
        /// <param name="sender">The sender of the IEnumerator.</param>
        /// <param name="routine">The IEnumerator coroutine to fire off.</param>
        /// <param name="tags">An optional list of tags on the task.</param>
        public static TaskObject CA(string name, MonoBehaviour sender, IEnumerator routine, params TaskTag[] tags)
        {
            return Instance.CreateTask(name, sender, routine, tags);
        }

        /// <summary>
        /// Finishes all Tasks with the specified tag.
        /// </summary>
        public static void GA(TaskTag tag)
        {
            Instance.StopTagged(tag);
        }

        /// <summary>
        /// Returns whether any running task has the given tag.
        /// </summary>
        public static bool WA(TaskTag tag)
        {
            return Instance.FindRunning(tag) != null;
        }

        /// <summary>
        /// Waits until no tasks with the specified tag are running, or until the timeout has passed.
        /// </summary>
        public static IEnumerator WaitForTag(TaskTag tag, string waiterName, float timeout = 10.0f)
        {
            var waiter = new WaiterName(waiterName);
            // Each waiter gets a new key, so two waiters with the same name do not overwrite each
            // other.
            Instance.waiting[waiter] = tag;
            try
            {
                float elapsed = 0;
                while (WA(tag))
                {
                    // A timeout of zero or less gives up on the first frame a tagged task is still
                    // running, without logging.
                    if (elapsed > timeout)
                    {
                        if (timeout > 0)
                        {
                            Debug.LogFormat("Taskmanager waited for trigger {0} for {1} secs (182)", tag, timeout);
                        }

                        yield break;
                    }

                    // Unscaled time keeps the timeout counting while the game's time scale is
                    // zero.
                    elapsed += Time.unscaledDeltaTime;
                    yield return null;
                }
            }
            finally
            {
                // Runs when the wait ends or the enumerator is disposed, so finished waiters never
                // stay listed.
                Instance.waiting.Remove(waiter);
            }
        }

        /// <summary>
        /// Waits until a task has finished, or until the timeout has passed.
        /// </summary>
        public static IEnumerator WaitForTask(TaskObject task, string waiterName, float timeout = 10.0f)
        {
            var waiter = new WaiterName(waiterName);
            // The tag is built from the task's name only for GetDebugData; tags match by
            // reference, so this one matches no task.
            Instance.waiting[waiter] = new TaskTag(task.GA);
            try
            {
                float elapsed = 0;
                while (task.WA)
                {
                    if (elapsed > timeout)
                    {
                        if (timeout > 0)
                        {
                            Debug.LogFormat("Taskmanager waited for {0} for {1} secs (200)", task.GA, timeout);
                        }
                        yield break;
                    }

                    elapsed += Time.unscaledDeltaTime;

                    yield return null;
                }
            }
            finally
            {
                Instance.waiting.Remove(waiter);
            }
        }

        /// <summary>
        /// <para>Returns a string that describes the state of all tasks.</para>
        /// </summary>
        public static string GetDebugData()
        {
            var builder = new StringBuilder();
            builder.AppendLine("TaskManager Debug Data Below");
            builder.AppendLine();

            builder.AppendLine("Running:");
            foreach (var task in Instance.running)
            {
                builder.AppendLine(task.ToString());
            }
            builder.AppendLine();

            builder.AppendLine("Next Frame:");
            foreach (var task in Instance.nextFrame)
            {
                builder.AppendLine(task.ToString());
            }
            builder.AppendLine();

            builder.AppendLine("Waiting:");
            foreach (var kv in Instance.waiting)
            {
                builder.AppendLine(kv.Key + " waiting for " + kv.Value);
            }

            return builder.ToString();
        }

        #region Private

        /// <summary>
        /// Returns the static instance of this singleton, and finds/creates the singleton if needed.
        /// </summary>
        private static TaskManager Instance
        {
            get
            {
                // Order: the cached instance, then one already in the scene, then a new hidden one
                // kept across scene loads.
                if (instance != null) return instance;
                instance = FindObjectOfType<TaskManager>();

                if (instance != null) return instance;
                var host = new GameObject("TaskManager") {hideFlags = HideFlags.HideAndDontSave};
                instance = host.AddComponent<TaskManager>();

                return instance;
            }
        }

        /// <summary>
        /// <para>A wrapper for the names of those waiting on tasks.</para>
        /// </summary>
        private sealed class WaiterName
        {
            private readonly string name;

            public WaiterName(string name)
            {
                this.name = name;
            }

            public override string ToString()
            {
                return name;
            }
        }

        private List<TaskObject> running = new List<TaskObject>();
        private List<TaskObject> nextFrame = new List<TaskObject>();
        private readonly Dictionary<WaiterName, TaskTag> waiting = new Dictionary<WaiterName, TaskTag>();
        private int lastUpdateFrame;
        [CanBeNull] private static TaskManager instance;

        /// <summary>
        /// <para>Starts a new Task for the given IEnumerator.</para>
        /// </summary>
        /// <param name="name">A name to give the task, e.x. a function name</param>
        private TaskObject CreateTask(string name, MonoBehaviour sender, IEnumerator routine, params TaskTag[] tags)
        {
            var task = new TaskObject(name, sender, routine, tags);
            // The limit counts this frame's and the next frame's queues together: with 512 tasks
            // queued, the next call throws.
            if (nextFrame.Count + running.Count >= 512)
            {
                throw new Exception("Too many running tasks");
            }

            // During or after this frame's Update, the task joins running, which is stepped next
            // frame; before it, it joins nextFrame, which becomes running at the end of this
            // frame's Update. Either way it is stepped once now and next in the following Update.
            var queue = Time.frameCount == lastUpdateFrame
                ? running
                : nextFrame;

            // The first step runs at once, in the caller's frame; a routine that finishes in that
            // step is finished and never queued.
            Enqueue(task.Step(), task, queue);

            return task;
        }

        /// <summary>
        /// Adds the task to the given queue if it wants to keep running, and finishes it otherwise.
        /// </summary>
        private static void Enqueue(bool keepRunning, TaskObject task, List<TaskObject> queue)
        {
            if (keepRunning)
            {
                queue.Add(task);
            }
            else
            {
                // A task that stops is finished at once, which returns its stack to the pool and
                // runs its finalizers.
                task.Finish();
            }
        }

        /// <summary>
        /// Finishes all tasks with the given tag.
        /// </summary>
        private void StopTagged(TaskTag tag)
        {
            // Stopped tasks stay in the queues; their next Step returns false, and Update finishes
            // and drops them then.
            for (var i = 0; i < running.Count; i++)
            {
                var task = running[i];
                if (task.HasTag(tag))
                {
                    task.Finish();
                }
            }
            for (var i = 0; i < nextFrame.Count; i++)
            {
                var task = nextFrame[i];
                if (task.HasTag(tag))
                {
                    task.Finish();
                }
            }
        }

        /// <summary>
        /// Returns a running task with the tag being looked for, null otherwise. 
        /// </summary>
        [CanBeNull]
        private TaskObject FindRunning(TaskTag tag)
        {
            for (var i = 0; i < running.Count; i++)
            {
                var task = running[i];
                // Stopped tasks still in a queue are skipped, so IsRunning is false as soon as
                // StopTasks runs.
                if (task.WA && task.HasTag(tag))
                {
                    return task;
                }
            }
            for (var i = 0; i < nextFrame.Count; i++)
            {
                var task = nextFrame[i];
                if (task.WA && task.HasTag(tag))
                {
                    return task;
                }
            }
            return null;
        }

        #endregion
        #endregion

        #region MonoBehaviour

        [UsedImplicitly]
        private void Awake()
        {
            if (instance != null && instance != this)
            {
                // Removes only this component; the first instance is kept.
                Destroy(this);
                return;
            }
            instance = this;
        }

        [UsedImplicitly]
        private void Update()
        {
            // Uses running.Count on each pass, so tasks added to running during this loop are also
            // stepped this frame.
            for (var i = 0; i < running.Count; i++)
            {
                var task = running[i];
                Enqueue(task.Step(), task, nextFrame);
            }

            // Swaps the two lists instead of making new ones; the old running list is cleared and
            // reused as the next frame's queue.
            var previous = running;
            running = nextFrame;

            nextFrame = previous;
            nextFrame.Clear();

            lastUpdateFrame = Time.frameCount;
        }

        #endregion
    }

    /// <summary>
    /// Tags to mark Tasks with.
    /// </summary>
    public sealed class TaskTag
    {
        public readonly string Name;

        public TaskTag(string name)
        {
            Name = name;
        }

        public bool WA()
        {
            return TaskManager.WA(this);
        }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// An individual, thread-like Enumerator loop that is stepped once per frame.
    /// </summary>
    public sealed class TaskObject
    {
        /// <summary>
        /// Stands for "no task". It has no stack, so it never runs, and finalizers cannot be added
        /// to it.
        /// </summary>
        public static readonly TaskObject Default = new TaskObject();

        /// <summary>
        /// Returns the task that's currently being processed.
        /// </summary>
        public static TaskObject Current
        {
            get { return current; }
            private set { current = value; }
        }

        /// <summary>
        /// Returns the name for this task object.
        /// </summary>
        public string GA
        {
            get
            {
                if (name == null)
                {
                    // Names are worked out only when none was given. The routine's type name is
                    // cut down to its first two word groups joined by a dot.
                    name = routine.ToString();
                    Match match = NameRegex.Match(name);
                    if (match.Success)
                    {
                        name = match.Groups[1] + "." + match.Groups[2];
                    }
                }

                return name;
            }
        }

        /// <summary>
        /// Returns true if the task is currently running and could have more progress to be made. 
        /// </summary>
        public bool WA
        {
            // The stack is null once finished and empty after the last routine returns, and either
            // means the task is done.
            get { return stack != null && stack.Count > 0; }
        }

        /// <summary>
        /// <para>Checks if the given tag has been mentioned when constructing this task in TaskManager.</para>
        /// </summary>
        public bool HasTag(TaskTag tag)
        {
            for (var i = 0; i < tags.Length; i++)
            {
                // Tags are compared by reference, so a new TaskTag with the same name does not
                // match.
                if (tags[i] == tag)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// <para>Runs this task once. Returns true if the task wants to do more work in the next frame.</para>
        /// </summary>
        public bool Step()
        {
            var outer = Current;
            try
            {
                while (true)
                {
                    if (!WA)
                        return false;

                    // The first test is true only when an owner was given; then a destroyed owner,
                    // which Unity's == treats as null, or an inactive one stops the task. A task
                    // with no owner is never stopped this way.
                    if (!ReferenceEquals(owner, null))
                    {
                        if (owner == null || !owner.gameObject.activeInHierarchy)
                            return false;
                    }

                    Current = this;

                    var top = stack.Peek();
                    // MoveNext can call Finish through StopTasks, which sets stack to null; the
                    // check below guards against that.
                    if (!top.MoveNext())
                    {
                        if (stack != null)
                        {
                            stack.Pop();
                            // When a nested routine ends, its parent resumes on the next frame,
                            // not in this one.
                            return stack.Count > 0;
                        }
                        return false;
                    }

                    // A yielded IEnumerator runs as a nested routine, starting in this same step;
                    // any other yielded value, including null, waits one frame.
                    if (top.Current is IEnumerator nested)
                    {
                        stack.Push(nested);
                        continue;
                    }

                    return true;
                }
            }
            catch (Exception e)
            {
                LogHelper.LogException("Uncaught exception in task " + GA, e);
        
                // An exception ends the task; the caller then finishes it.
                return false;
            }
            finally
            {
                // Put back even on return or exception, so IsInTask is false outside Step and an
                // outer task stays current.
                Current = outer;
            }
        }

        /// <summary>
        /// <para>Finishes this task: returns the stack to the pool and calls the registered finalizers.</para>
        /// </summary>
        public void Finish()
        {
            if (stack == null) return;

            // The stack is cleared before pooling, so later tasks never see these routines.
            ReturnStack(stack);
            stack = null;

            GVN.I(onFinished);
            onFinished = null;
        }

        /// <summary>
        /// <para>Registers a callback to be called when this task finishes.</para>
        /// </summary>
        public void XA(Action callback)
        {
            if (this == Default)
            {
                throw new UnityException("Cannot add finalizer to default task");
            }

            // A finalizer added after the task has finished runs at once, so it always runs
            // exactly once.
            if (WA)
            {
                onFinished += callback;
            }
            else
            {
                GVN.I(callback);
            }
        }

        /// <summary>Calls the setter every frame with the progress from 0 to 1 over the given duration.</summary>
        /// <param name="duration">The duration, in seconds</param>
        /// <param name="setter">The function that receives the progress; it is called every frame</param>
        public static IEnumerator LA(float duration, Action<float> setter)
        {
            // Progress goes from 0 toward 1 with unscaled time. A duration of zero or less skips
            // the loop and calls setter(1) at once, so no division by zero happens.
            for (float elapsed = 0; elapsed < duration; elapsed += Time.unscaledDeltaTime)
            {
                setter(elapsed / duration);
                yield return null;
            }
            setter(1);
        }

        /// <summary>Waits for a set amount of time, and then runs a callback.</summary>
        /// <param name="delay">The delay, in seconds</param>
        /// <param name="callback">The callback to call after the given time</param>
        public static IEnumerator QA(float delay, Action callback)
        {
            float remaining = delay;
            // A delay of zero or less calls the callback in the same step, without waiting a
            // frame.
            while (remaining > 0)
            {
                remaining -= Time.unscaledDeltaTime;
                yield return null;
            }
           
            callback();
        }

        public override string ToString()
        {
            return GA + ZXF.KA(tags, FormatTag);
        }

        #region Private

        private string name;

        /// <summary>
        /// <para>The object that the routine is run from; this is for reporting exceptions</para>
        /// <para>This can be null.</para>
        /// </summary>
        [CanBeNull]
        private readonly MonoBehaviour owner;

        private readonly IEnumerator routine;
        private readonly TaskTag[] tags;
        [CanBeNull] private Stack<IEnumerator> stack;

        private static readonly Queue<Stack<IEnumerator>> StackPool = new Queue<Stack<IEnumerator>>();
        
        private Action onFinished;


        private static TaskObject current;

        #endregion

        #region Constructors

        static TaskObject()
        {
            Current = Default;
        }

        /// <summary>
        /// <para>Constructor for the default state, indicating there is no task.</para>
        /// </summary>
        private TaskObject()
        {
            name = "Default";
        }

        public TaskObject(string name, MonoBehaviour owner, IEnumerator routine, TaskTag[] tags)
        {
            this.name = name;
            this.routine = routine;
            this.owner = owner;
            stack = RentStack();
            stack.Push(routine);
            this.tags = tags;
        }

        /// <summary>
        /// Returns a unique, pooled stack.
        /// </summary>
        private static Stack<IEnumerator> RentStack()
        {
            // Starts new stacks with room for four nested routines; the stack grows beyond that as
            // needed.
            return StackPool.Count > 0 ? StackPool.Dequeue() : new Stack<IEnumerator>(4);
        }

        /// <summary>
        /// Returns the pooled stack when it's no longer in use.
        /// </summary>
        private static void ReturnStack(Stack<IEnumerator> pooled)
        {
            // The pool is static and not locked, so renting and returning must stay on one thread.
            pooled.Clear();
            StackPool.Enqueue(pooled);
        }

        /// <summary>
        /// Formats tags for ToString.
        /// </summary>
        private static string FormatTag(TaskTag tag)
        {
            return tag.ToString();
        }

        #endregion

        /// <summary>
        /// Regex for turning an IEnumerator's type name into a readable method name.
        /// </summary>
        private static readonly Regex NameRegex = new Regex("(\\w+)\\W+(\\w+).*");
    }
}
