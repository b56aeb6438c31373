using System;

namespace Prime31
{
	public static class ZenUtils
	{
		/// <summary>
		/// Minutes and seconds, rounded up to the whole second: 125.2 s gives "02:06".
		/// </summary>
		public static string FormatCountdown(float seconds)
		{
			int total = (int)Math.Ceiling(seconds);
			return string.Format("{0:D2}:{1:D2}", total / 60, total % 60);
		}
	}
}
