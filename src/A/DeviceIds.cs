using UnityEngine;

namespace A
{
	/// <summary>
	/// Identifiers of the device sent with registration and login. No advertising identifier is
	/// available here, so none is sent and tracking counts as limited.
	/// </summary>
	public static class DeviceIds
	{
		public static string AdvertisingId
		{
			get { return null; }
		}

		public static bool IsTrackingEnabled
		{
			get { return AdvertisingId != null; }
		}

		public static string VendorId
		{
			get { return SystemInfo.deviceUniqueIdentifier; }
		}
	}
}
