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
                var tag = new SLA("test_tag");
                int steps = 0;
                bool finalized = false;
                bool inTask = false;

                IEnumerator Loop()
                {
                    ULA.Current.XA(() => finalized = true);
                    while (true)
                    {
                        inTask |= YLA.JA;
                        steps++;
                        yield return null;
                    }
                }

                ULA task = MXF.Z(owner, Loop(), tag);
                HostLoop.RunFrame(0.1f);
                HostLoop.RunFrame(0.1f);
                Assert.True(inTask);
                Assert.False(YLA.JA);
                Assert.True(tag.WA());
                Assert.True(task.WA);
                Assert.True(steps >= 2);

                YLA.GA(tag);
                Assert.True(finalized);
                Assert.False(tag.WA());
                Assert.False(task.WA);
                int stepped = steps;
                HostLoop.RunFrame(0.1f);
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
                var fade = new SLA("fade");
                var other = new SLA("other");
                var progress = new List<float>();
                bool otherFinalized = false;

                IEnumerator Wait()
                {
                    ULA.Current.XA(() => otherFinalized = true);
                    yield return ULA.QA(10f, () => { });
                }

                ULA tween = MXF.Z(owner, ULA.LA(0.25f, progress.Add), fade);
                ULA waiting = MXF.Z(owner, Wait(), other);
                for (int i = 0; i < 10; i++)
                {
                    HostLoop.RunFrame(0.1f);
                }

                Assert.False(tween.WA);
                Assert.False(fade.WA());
                Assert.Equal(1f, progress[progress.Count - 1]);
                for (int i = 1; i < progress.Count; i++)
                {
                    Assert.True(progress[i] >= progress[i - 1]);
                }

                YLA.GA(fade);
                Assert.True(waiting.WA);
                Assert.False(otherFinalized);
                YLA.GA(other);
                Assert.True(otherFinalized);
            }
            finally
            {
                HostLoop.Reset();
            }
        }
    }
}
