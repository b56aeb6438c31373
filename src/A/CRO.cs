using System.Collections.Generic;

namespace A
{
	/// <summary>
	/// Converts between a string and a list of objects, in both directions.
	/// </summary>
	public interface CRO
	{
		List<object> Z( string a );
		string I( List<object> a );
	}
}
