using System;
using System.Diagnostics;
using Fabric.Crashlytics;
using JetBrains.Annotations;
using UnityEngine;
using Debug = UnityEngine.Debug;
using StackTrace = System.Diagnostics.StackTrace;

namespace A
{
    // Logging helpers for Console output and Crashlytics viewing.
    public sealed class LogHelper : SingletonService
    {
        #region Interface

        private static readonly MOF debugLoggingSetting = new MOF("debug_logging_enabled", false);
        private static readonly MOF sendInfoLogsSetting = new MOF("send_info_logs", true);

        private static readonly ILogger logger = Debug.logger;

        public static bool DebugLoggingEnabled
        {
            get { return debugLoggingSetting.AA; }
            set
            {
                debugLoggingSetting.AA = value;
                ApplyLogFilter();
            }
        }

        public static bool SendInfoLogs
        {
            get { return sendInfoLogsSetting.AA; }
            set { sendInfoLogsSetting.AA = value; }
        }

        [UsedImplicitly]
        protected override void Initialize()
        {
            ApplyLogFilter();
            Application.logMessageReceived += OnLogMessageReceived;
            base.Initialize();
        }

        /// <summary>
        /// Sets the Unity Console logging to the necessary log level, according to whether debug logging is enabled.
        /// </summary>
        public static void ApplyLogFilter()
        {
            // With debug logging off, only warnings, errors, asserts and exceptions reach the
            // Console.
            logger.filterLogType = debugLoggingSetting.AA ? LogType.Log : LogType.Warning;
        }

        /// <summary>
        /// Logs a warning message followed by the given exception.
        /// </summary>
        public static void LogException(string message, Exception exception)
        {
            // The warning is written before the exception so the exception entry follows the text
            // that explains it.
            message += ". Exception follows:";
            logger.Log(LogType.Warning, message);
            QOF.SRJ(LogType.Warning, message);
            logger.LogException(exception);
        }

        /// <summary>
        /// Logs a warning message.
        /// </summary>
        public static void LogWarning(string message)
        {
            logger.Log(LogType.Warning, message);
            QOF.SRJ(LogType.Warning, message);
        }

        /// <summary>
        /// Logs a warning message together with the given object.
        /// </summary>
        public static void LogWarning(string message, object details)
        {
            logger.Log(LogType.Warning, message, details);
            QOF.SRJ(LogType.Warning, message);
        }

        /// <summary>
        /// Logs a message to the Console and to Crashlytics, and also sends it on if sending info logs is enabled.
        /// </summary>
        public static void Log(string message)
        {
            // Lifts the filter for this one message so Log always reaches the Console, then puts
            // the setting back, since ApplyLogFilter would otherwise drop LogType.Log.
            logger.filterLogType = LogType.Log;
            logger.Log(LogType.Log, message);
            ApplyLogFilter();
            Crashlytics.Log("Log: " + message);
            if (SendInfoLogs)
            {
                QOF.SRJ(LogType.Log, message);
            }
        }

        public static void LogToCrashlytics(string message)
        {
            CrashlyticsLog(LogType.Log, message);
        }

        /// <summary>
        /// Always sends the message: Log sends it when SendInfoLogs is on, and the branch below
        /// sends it when that setting is off, so it is never sent twice.
        /// </summary>
        public static void LogAndSend(string message)
        {
            Log(message);
            if (!SendInfoLogs)
            {
                QOF.SRJ(LogType.Log, message);
            }
        }

        #endregion

        #region Private

        /// <summary>
        /// Handles Unity Debug log message delegates, and logs them to Crashlytics as necessary.
        /// </summary>
        private void OnLogMessageReceived(string message, string stackTrace, LogType type)
        {
            // Messages logged while quitting are ignored.
            if (QXA.Quitting) return;

            switch (type)
            {
                // Warnings go only to the Crashlytics log here; warnings logged through LogHelper
                // already call QOF.SRJ directly.
                case LogType.Warning:
                    CrashlyticsLog(type, message);
                    break;
                case LogType.Error:
                case LogType.Assert:
                    stackTrace = GetStackTrace(stackTrace);
                    QOF.SRJ(type, message, stackTrace);
                    CrashlyticsLog(type, message, stackTrace);
                    // Without a real trace, the message is passed where the type name would go and
                    // the type name where the message would go.
                    if (stackTrace == "(no stacktrace available)")
                    {
                        Crashlytics.RecordCustomException(message, type.ToString(), stackTrace);
                    }
                    else
                    {
                        Crashlytics.RecordCustomException(type.ToString(), message, stackTrace);
                    }
                    break;
                // Exceptions are not recorded as custom exceptions here, only logged.
                case LogType.Exception:
                    stackTrace = GetStackTrace(stackTrace);
                    QOF.SRJ(type, message, stackTrace);
                    CrashlyticsLog(type, message, stackTrace);
                    break;
            }
        }

        /// <summary>
        /// Returns a value to use for the stack trace, creating one if none was given.
        /// </summary>
        private static string GetStackTrace(string stackTrace) {
            if (string.IsNullOrEmpty(stackTrace)) {
                // Skips four frames so the trace starts near the code that logged rather than
                // inside this handler.
                stackTrace = new StackTrace(4).ToString();
                if (string.IsNullOrEmpty(stackTrace)) {
                    return "(no stacktrace available)";
                }
            }

            return TrimStackTrace(stackTrace);
        }

        /// <summary>
        /// Returns the given stack trace from the first line on that is not inside "UnityEngine." or "Logging",
        /// skipping a leading "at ".
        /// </summary>
        private static string TrimStackTrace(string stackTrace, int start = 0)
        {
            // Skips one line at a time until it finds one outside the logging code; if every line
            // is skipped, the empty remainder is returned.
            while (start < stackTrace.Length)
            {
                var lineEnd = stackTrace.IndexOf('\n', start);
                if (lineEnd < 0) lineEnd = stackTrace.Length;

                string line = stackTrace.Substring(start, lineEnd - start).Trim();
                if (line.StartsWith("at ")) line = line.Substring(3);

                if (line.StartsWith("UnityEngine.") || line.StartsWith("Logging"))
                {
                    // A trace ending in '\n' moves start to Length, which ends the loop.
                    start = Math.Min(lineEnd + 1, stackTrace.Length);
                }
                else
                {
                    // The result keeps the original line, including any leading "at " and
                    // indentation; the trimmed copy is used only for the test.
                    return stackTrace.Substring(start);
                }
            }

            return stackTrace.Substring(start);
        }

        /// <summary>
        /// Handles Crashlytics.Log tasks of various types.
        /// </summary>
        private static void CrashlyticsLog(LogType type, string message, string stackTrace = null)
        {
            Crashlytics.Log(type + ": " + message);
            if (!string.IsNullOrEmpty(stackTrace)) Crashlytics.Log(stackTrace);
        }

        #endregion
    }
}
