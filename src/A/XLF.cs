using UnityEngine;

namespace A
{
	/// <summary>
	/// Clock of the running program. YA and WA read the real time now, SA the time at which the
	/// current frame started.
	/// </summary>
	public sealed class XLF
	{
		private static readonly XLF instance = new XLF();

		public static XLF HA
		{
			get { return instance; }
		}

		/// <summary>
		/// Seconds since the program started.
		/// </summary>
		public double YA
		{
			get { return Time.realtimeSinceStartup; }
		}

		/// <summary>
		/// Milliseconds since the program started.
		/// </summary>
		public long WA
		{
			get { return (long)(YA * 1000.0); }
		}

		/// <summary>
		/// Seconds since the program started, read at the start of the frame.
		/// </summary>
		public double SA
		{
			get { return Time.unscaledTime; }
		}
	}
}
