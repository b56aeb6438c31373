/*
 * PoolManager.AA fills a pool for the prefab with two instances. FA takes an instance and IA parks
 * one back for the same prefab.
 */
using A;
using UnityEngine;
using Xunit;

namespace Security.Tests
{
    // Pooled widgets (floating labels, animations) are parked and handed out again instead of made anew.
    [Collection("HostLoop")]
    public class UiPoolTests
    {
        public sealed class Owner : MonoBehaviour
        {
        }

        [Fact]
        public void PooledWidgetIsReusedAfterItIsReturned()
        {
            HostLoop.Reset();
            HostLoop.Start();
            try
            {
                // The pool is set up with a MainCanvas-tagged object present in the scene.
                new GameObject("canvas") { tag = "MainCanvas" };
                Owner prefab = new GameObject("label").AddComponent<Owner>();
                PoolManager.AA(prefab, 2);

                Owner first = PoolManager.FA(prefab);
                Owner second = PoolManager.FA(prefab);
                Assert.NotNull(first);
                Assert.NotNull(second);
                Assert.NotSame(first, second);
                Assert.NotSame(prefab, first);

                PoolManager.IA(first, prefab);
                // The parked instance is the one handed out next.
                Assert.Same(first, PoolManager.FA(prefab));
                // Even with both filled instances taken out, a further take still yields an
                // instance.
                Assert.NotNull(PoolManager.FA(prefab));
            }
            finally
            {
                HostLoop.Reset();
            }
        }
    }
}
