using System;

namespace A
{
	public static class MEA
	{
		private static readonly DateTime Epoch = new DateTime( 1970, 1, 1, 0, 0, 0, DateTimeKind.Utc );

		/// <summary>
		/// Client clock in whole seconds since 1970-01-01 UTC.
		/// </summary>
		public static long AA
		{
			get { return (long)( DateTime.UtcNow - Epoch ).TotalSeconds; }
		}
	}
}
