/*
 * Copies a range of a list and formats a sequence by passing it to ZXF.KA.
 */
using System.Collections.Generic;

namespace A {
internal static class DUF {
	public static List<A> I<A>(List<A> a, int b, int c) {
		// A count of zero returns a new empty list without calling GetRange, so the start index is
		// not checked in that case.
		return (c == 0) ? new List<A>() : new List<A>(a.GetRange(b, c));
	}

	public static string Z<A>(IEnumerable<A> a) {
		return ZXF.KA(a);
	}
}

}
