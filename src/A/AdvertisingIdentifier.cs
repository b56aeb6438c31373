/*
 * Reads the device advertising ID and ad-tracking setting through Unity's Android Java bridge.
 * Both properties call Initialize first, which on first use loads the Java class and passes it the
 * current activity through init before any getter runs.
 */
namespace A {
    using UnityEngine;

    public sealed class AdvertisingIdentifier {
        private static AndroidJavaClass advertisingIdClass;

        public static string TrackingId {
            get {
                Initialize();

                return advertisingIdClass.CallStatic<string>("getAdvertisingTrackingId");
            }
        }

        public static bool IsTrackingEnabled {
            get {
                Initialize();

                // The Java side reports limited tracking, so the flag is negated.
                return !advertisingIdClass.CallStatic<bool>("getLimitedAdTracking");
            }
        }

        private static void Initialize() {
            if (advertisingIdClass != null) {
                return;
            }

            advertisingIdClass = new AndroidJavaClass("com.unity3d.ads.device.AdvertisingId");

            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

            advertisingIdClass.CallStatic("init", activity);
        }
    }
}
