/*
 * Callbacks for an EHV connection and for a header name with its values.
 */
using System.Collections.Generic;

namespace A
{
	public delegate void JAN(EHV connection);

	public delegate void LAN(string header, List<string> values);
}
