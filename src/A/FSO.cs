using System.Collections.Generic;

namespace A
{
	/// <summary>
	/// Converts between an object and a string-keyed dictionary.
	/// </summary>
	public interface FSO {
		string Z( object a );
		IDictionary<string, object> I( string a );
	}
}
