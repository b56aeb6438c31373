using System;
using System.Collections.Generic;

namespace A
{
	/// <summary>
	/// Ordinal string key comparer for the client data tables.
	/// </summary>
	[Serializable]
	public sealed class CWA : IEqualityComparer<string>
	{
		public bool Equals(string x, string y)
		{
			return string.Equals(x, y, StringComparison.Ordinal);
		}

		public int GetHashCode(string obj)
		{
			return obj == null ? 0 : StringComparer.Ordinal.GetHashCode(obj);
		}
	}
}
