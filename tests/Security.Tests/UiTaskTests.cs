/*
 * Tasks are started by MXF.Z on a MonoBehaviour owner with a TaskTag. Each frame of
 * HostLoop.RunFrame advances them, and TaskManager.GA stops every task carrying the given tag.
 * While a tag has a live task, tag.WA() is true; task.WA tells whether that one task still runs. A
 * body registers its finalizers through TaskObject.Current.XA.
 */
using System.Collections;
using System.Collections.Generic;
using A;
using UnityEngine;
using Xunit;

namespace Security.Tests
{
    // Tagged tasks run the UI's animations: a tag stops every task that carries it, and a stopped or
    // finished task runs its finalizers once.
    [Collection("HostLoop")]
    public class UiTaskTests
    {
        public sealed class Owner : MonoBehaviour
        {
        }

        [Fact]
        public void TaggedTaskRunsUntilItsTagStopsItThenItsFinalizerRuns()
        {
            HostLoop.Reset();
            HostLoop.Start();
            try
            {
                Owner owner = new GameObject("owner").AddComponent<Owner>();
                var tag = new TaskTag("test_tag");
                int steps = 0;
                bool finalized = false;
                bool inTask = false;

                IEnumerator Loop()
                {
                    // TaskObject.Current is the task whose body is running, so the finalizer
                    // attaches to this loop's own task.
                    TaskObject.Current.XA(() => finalized = true);
                    while (true)
                    {
                        // The OR keeps the flag once TaskManager.JA has read true in any step.
                        inTask |= TaskManager.JA;
                        steps++;
                        // Each yield of null ends one step, so the loop advances once per frame.
                        yield return null;
                    }
                }

                TaskObject task = MXF.Z(owner, Loop(), tag);
                HostLoop.RunFrame(0.1f);
                HostLoop.RunFrame(0.1f);
                Assert.True(inTask);
                // Outside a task body TaskManager.JA reads false, so the true seen inside came
                // from running as a task.
                Assert.False(TaskManager.JA);
                Assert.True(tag.WA());
                Assert.True(task.WA);
                Assert.True(steps >= 2);

                // Stopping by tag runs the finalizer immediately, within this call, not on a later
                // frame.
                TaskManager.GA(tag);
                Assert.True(finalized);
                Assert.False(tag.WA());
                Assert.False(task.WA);
                int stepped = steps;
                HostLoop.RunFrame(0.1f);
                // Once stopped, a further frame no longer advances the loop.
                Assert.Equal(stepped, steps);
            }
            finally
            {
                HostLoop.Reset();
            }
        }

        [Fact]
        public void TweenTaskEndsAtOneAndOnlyItsOwnTagIsStopped()
        {
            HostLoop.Reset();
            HostLoop.Start();
            try
            {
                Owner owner = new GameObject("owner").AddComponent<Owner>();
                var fade = new TaskTag("fade");
                var other = new TaskTag("other");
                var progress = new List<float>();
                bool otherFinalized = false;

                IEnumerator Wait()
                {
                    TaskObject.Current.XA(() => otherFinalized = true);
                    // A 10-second wait, far longer than the one second of frames the test runs, so
                    // this task is still live when its tag is stopped.
                    yield return TaskObject.QA(10f, () => { });
                }

                // TaskObject.LA reports its progress to progress.Add across 0.25 seconds.
                TaskObject tween = MXF.Z(owner, TaskObject.LA(0.25f, progress.Add), fade);
                TaskObject waiting = MXF.Z(owner, Wait(), other);
                // Ten frames of 0.1 seconds make one second, four times the tween's length.
                for (int i = 0; i < 10; i++)
                {
                    HostLoop.RunFrame(0.1f);
                }

                // The tween finishes on its own, so the fade tag has no live task left.
                Assert.False(tween.WA);
                Assert.False(fade.WA());
                Assert.Equal(1f, progress[progress.Count - 1]);
                for (int i = 1; i < progress.Count; i++)
                {
                    Assert.True(progress[i] >= progress[i - 1]);
                }

                // Stopping fade leaves the task tagged other running and its finalizer unrun; only
                // GA(other) ends it and runs the finalizer.
                TaskManager.GA(fade);
                Assert.True(waiting.WA);
                Assert.False(otherFinalized);
                TaskManager.GA(other);
                Assert.True(otherFinalized);
            }
            finally
            {
                HostLoop.Reset();
            }
        }
    }
}
