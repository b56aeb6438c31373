using System;
using System.IO;
using System.Reflection;
using Xunit;
using Xunit.Sdk;

// The engine stand-in keeps one frame loop, clock and set of live objects per process, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
// Each test starts from a new device: the engine stand-in keeps its PlayerPrefs in a folder of the test's own.
[assembly: Security.Tests.NewDevice]

namespace Security.Tests
{
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Method)]
    public sealed class NewDeviceAttribute : BeforeAfterTestAttribute
    {
        private string _folder;

        public override void Before(MethodInfo methodUnderTest)
        {
            _folder = Path.Combine(Path.GetTempPath(), "SecurityTests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA", _folder);
            // The local settings are read into JRF once per start of the app, as on a device.
            typeof(A.JRF).GetMethod("GF", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
        }

        public override void After(MethodInfo methodUnderTest)
        {
            UnityEngine.HostLoop.Reset();
            if (Directory.Exists(_folder))
            {
                Directory.Delete(_folder, true);
            }
        }
    }
}
