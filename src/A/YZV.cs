using System;

namespace A
{
	/// <summary>
	/// Text of the racing screens: tier and arena names are their own text keys.
	/// </summary>
	public static class YZV
	{
		public static string NF(string tierName)
		{
			return tierName;
		}

		public static string FF(int amount)
		{
			return amount.ToString();
		}

		public static string AF(string arenaId)
		{
			return arenaId;
		}

		/// <summary>
		/// Hours, minutes and seconds of a countdown, as in "1:05:09".
		/// </summary>
		public static string ZN(long seconds)
		{
			return TimeSpan.FromSeconds(seconds).ToTimeRepresentation();
		}

		/// <summary>
		/// Minutes, seconds and milliseconds, as in "01:23.456".
		/// </summary>
		public static string KN(float seconds)
		{
			return TimeSpan.FromSeconds(seconds).ToString(@"mm\:ss\.fff");
		}
	}
}
