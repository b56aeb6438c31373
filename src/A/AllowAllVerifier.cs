using System;

namespace A
{
	public sealed class AllowAllVerifier : ZN
	{
		public bool I(Uri uri, KH[] items)
		{
			return true;
		}
	}
}
