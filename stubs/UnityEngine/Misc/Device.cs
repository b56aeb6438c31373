// Stand-in of Unity's device and platform information (Screen, SleepTimeout, SystemInfo and the
// platform enums): fixed screen values and what this machine reports about itself.
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer,
        WindowsPlayer,
        LinuxPlayer,
        IPhonePlayer,
        Android
    }

    public enum ThreadPriority
    {
        Low,
        BelowNormal,
        Normal,
        High
    }

    public enum SystemLanguage
    {
        Dutch,
        English,
        French,
        German,
        Indonesian,
        Italian,
        Polish,
        Portuguese,
        Russian,
        Spanish,
        Turkish,
        Unknown
    }

    public static partial class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static partial class Screen
    {
        /// <summary>
        /// Fixed values here, whereas Unity reports the actual screen size and dpi.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
        public static float dpi { get { return 320f; } }
        /// <summary>
        /// Only stored here; Unity applies the value to the device's sleep setting.
        /// </summary>
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static partial class SystemInfo
    {
        private static string s_DeviceId;

        public static string deviceUniqueIdentifier
        {
            get
            {
                if (s_DeviceId == null)
                {
                    byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                    s_DeviceId = Convert.ToHexString(hash, 0, 16).ToLowerInvariant();
                }
                return s_DeviceId;
            }
        }

        public static string deviceModel
        {
            get { return "Desktop (" + RuntimeInformation.OSArchitecture + ")"; }
        }

        public static string operatingSystem
        {
            get { return RuntimeInformation.OSDescription; }
        }
    }
}
