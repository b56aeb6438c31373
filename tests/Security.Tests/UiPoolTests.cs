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
                new GameObject("canvas") { tag = "MainCanvas" };
                Owner prefab = new GameObject("label").AddComponent<Owner>();
                FAF.AA(prefab, 2);

                Owner first = FAF.FA(prefab);
                Owner second = FAF.FA(prefab);
                Assert.NotNull(first);
                Assert.NotNull(second);
                Assert.NotSame(first, second);
                Assert.NotSame(prefab, first);

                FAF.IA(first, prefab);
                Assert.Same(first, FAF.FA(prefab));
                Assert.NotNull(FAF.FA(prefab));
            }
            finally
            {
                HostLoop.Reset();
            }
        }
    }
}
