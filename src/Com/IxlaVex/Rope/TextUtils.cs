using System;
using System.Globalization;

namespace Com.IxlaVex.Rope {
	public static class TextUtils {
		/// <summary>
		/// Hours, minutes and seconds, e.g. 3725 s gives "01:02:05".
		/// </summary>
		public static string GetTimerString(double seconds) {
			TimeSpan time = TimeSpan.FromSeconds(Math.Floor(seconds));
			return string.Format("{0:D2}:{1:D2}:{2:D2}", (int)time.TotalHours, time.Minutes, time.Seconds);
		}

		/// <summary>
		/// The amount with thousands grouped, e.g. 12000 gives "12,000".
		/// </summary>
		public static string GetGemsString(int amount) {
			return amount.ToString("#,0", CultureInfo.InvariantCulture);
		}
	}
}
