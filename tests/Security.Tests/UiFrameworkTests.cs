/*
 * Two checks on UI building blocks. The first checks the MOF (bool) and AXF (string) settings. The
 * second checks QQF.AA, which builds a widget's face from a DQF template named as a host-loop
 * resource. Each test resets HostLoop at both ends so that objects and state left by other
 * HostLoop tests do not carry over.
 */
using A;
using UnityEngine;
using Xunit;

namespace Security.Tests
{
    // Settings kept in PlayerPrefs and widget faces built from shared templates, which the common
    // widgets rest on.
    [Collection("HostLoop")]
    public class UiFrameworkTests
    {
        [Fact]
        public void SettingsKeepTheirDefaultUntilSetAndAreReadBackUnderTheirKey()
        {
            HostLoop.Reset();
            try
            {
                // The keys are cleared first, so the defaults are what gets read even if an
                // earlier run left values behind.
                PlayerPrefs.DeleteKey("ui_test_switch");
                PlayerPrefs.DeleteKey("ui_test_text");
                Assert.True(new MOF("ui_test_switch", true).AA);
                Assert.Equal("none", new AXF("ui_test_text", "none").AA);

                // Fresh instances are used for both the writes and the reads, so the value must
                // travel through PlayerPrefs under its key rather than live in the setting object.
                new MOF("ui_test_switch", true).AA = false;
                new AXF("ui_test_text", "none").AA = "seen";

                Assert.False(new MOF("ui_test_switch", true).AA);
                Assert.Equal("seen", new AXF("ui_test_text", "none").AA);
            }
            finally
            {
                PlayerPrefs.DeleteKey("ui_test_switch");
                PlayerPrefs.DeleteKey("ui_test_text");
                HostLoop.Reset();
            }
        }

        [Fact]
        public void TemplateFaceIsMadeOnceUnderItsWidgetAndAMissingTemplateFails()
        {
            HostLoop.Reset();
            HostLoop.Start();
            try
            {
                var prefab = new GameObject("prefab", typeof(RectTransform));
                new GameObject("Label", typeof(RectTransform)).transform.SetParent(prefab.transform, false);
                // The prefab becomes loadable under this name, and the template refers to it by
                // that name alone.
                HostLoop.RegisterResource("UiTestTemplate", prefab);
                var widget = new GameObject("widget", typeof(RectTransform));
                var template = new DQF("UiTestTemplate");

                // The face is a copy of the prefab placed under the widget and named after the
                // template, with the prefab's Label child inside.
                Transform face = QQF.AA(widget.transform, template);
                Assert.Same(widget.transform, face.parent);
                Assert.Equal("UiTestTemplate", face.name);
                Assert.NotNull(face.Find("Label"));
                // A second call finds the face already there and returns it instead of adding
                // another; childCount 1 confirms this.
                Assert.Same(face, QQF.AA(widget.transform, template));
                Assert.Equal(1, widget.transform.childCount);

                // An unregistered template name throws instead of returning null.
                Assert.Throws<System.InvalidOperationException>(() => QQF.AA(widget.transform, new DQF("NoSuchTemplate")));
            }
            finally
            {
                HostLoop.Reset();
            }
        }
    }
}
