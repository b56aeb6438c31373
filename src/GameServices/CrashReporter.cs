/*
 * Forwards log messages, string key/value annotations, user ids and crash requests from managed
 * code to a static Java helper class through JNI. Every call goes through JavaHelper, which
 * attaches the calling thread to the Java VM before handing back the single shared class handle.
 * The bool and null-check setters turn their values into strings and reach Java through setString.
 */
using UnityEngine;

namespace GameServices {
    public static class CrashReporter {
        /// <summary>
        /// Attaching on every access lets calls made from background threads reach Java as well as
        /// calls from the main thread.
        /// </summary>
        static AndroidJavaClass JavaHelper { get { AndroidJNI.AttachCurrentThread(); return helperClass; } }
        static readonly AndroidJavaClass helperClass = new AndroidJavaClass("com.ixlavex.android.CrashlyticsHelper");
        static void Log(string message) { JavaHelper.CallStatic("log", message); }
        static void SetString(string key, string value) { JavaHelper.CallStatic("setString", key, value); }
        static void SetUserIdentifier(string userId) { JavaHelper.CallStatic("setUserIdentifier", userId); }
        static void ScheduleCrash() { JavaHelper.CallStatic("scheduleCrash"); }
        static void ScheduleCrashWithCode(int code) { CrashReporter.ScheduleCrash(); }

        public static void LogManagedCrash(string name, string stackTrace) { JavaHelper.CallStatic("logCrashInManagedCode", name, stackTrace); }

        public static void SetLine(string location = "Unknown:0") { CrashReporter.SetValue("Line", location); }
        public static void LogMessage(string message) { CrashReporter.Log(message); }
        /// <summary>
        /// The key gets " Null?" appended, so SetNullCheck("player", null) stores "player Null?" as
        /// "True".
        /// </summary>
        public static void SetNullCheck(string name, object value) { CrashReporter.SetValue(name + " Null?", value == null); }
        public static void SetValue(string key, bool value) { CrashReporter.SetValue(key, value.ToString()); }
        public static void SetValue(string key, string value) { CrashReporter.SetString(key, value); }
        public static void SetUserId(string userId) { CrashReporter.SetUserIdentifier(userId); }

        public static void Crash() { CrashReporter.ScheduleCrash(); }
        public static void Crash(int code) { CrashReporter.ScheduleCrashWithCode(code); }
    }
}
