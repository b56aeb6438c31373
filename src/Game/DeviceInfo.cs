/*
 * Supplies a device identifier plus simple model and screen-size checks. The identifier comes from
 * Android's secure settings, falls back to the wlan0 hardware address file when that is empty, is
 * passed through MCA.Z, and is cached in a static field for later reads.
 */
using System;
using System.IO;
using UnityEngine;

namespace Game
{
	public sealed class DeviceInfo
	{
		private static string cachedDeviceId;

		public static string DeviceId { get {
			// The lookup reruns whenever the cache is null or empty, so an empty result from MCA.Z
			// is not kept.
			if (string.IsNullOrEmpty(cachedDeviceId))
			{
				AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				AndroidJavaObject androidJavaObject = androidJavaClass.GetStatic<AndroidJavaObject>("currentActivity");
				AndroidJavaClass androidJavaClass2 = new AndroidJavaClass("android.provider.Settings$Secure");
				string staticFieldValue = androidJavaClass2.GetStatic<string>("ANDROID_ID");
				AndroidJavaObject contentResolver = androidJavaObject.Call<AndroidJavaObject>("getContentResolver", new object[0]);
				string text = androidJavaClass2.CallStatic<string>("getString", new object[]
				{
					contentResolver,
					staticFieldValue
				}) ?? string.Empty;
				if (text == string.Empty)
				{
					string text2 = "00000000000000000000000000000000";
					// If the file cannot be opened or read, the preset default string is kept.
					try
					{
						StreamReader streamReader = new StreamReader("/sys/class/net/wlan0/address");
						text2 = streamReader.ReadLine();
						streamReader.Close();
					}
					catch
					{
					}
					// Colons are stripped, so aa:bb:cc becomes aabbcc.
					text = text2.Replace(":", string.Empty);
				}
				cachedDeviceId = MCA.Z(text);
			}
			return cachedDeviceId;
		}
		}
		public static bool IsIPad {
			get {
				return SystemInfo.deviceModel.Contains("iPad");
			}
		}

		public static bool IsLargeScreen {
			get {
				// True if either dimension exceeds 1200 pixels, so a 1080x1920 screen counts as
				// large.
				return Screen.width > 1200 || Screen.height > 1200;
			}
		}
	}
}
