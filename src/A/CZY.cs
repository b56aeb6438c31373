/*
 * Enumerable collection contract for A items, adding only Contains and Count.
 */
using System.Collections;
using System.Collections.Generic;

namespace A
{
	public interface CZY<A>: IEnumerable, IEnumerable<A>
	{
		bool Contains( A item );
		int Count { get; }
	}
}
