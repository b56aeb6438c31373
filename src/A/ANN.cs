/*
 * Generic collection interface offering enumeration, Contains and Count, with no members that
 * change its contents.
 */
using System.Collections;
using System.Collections.Generic;

namespace A
{
	public interface ANN<T> : IEnumerable, IEnumerable<T>
	{
		bool Contains(T item);

		int Count { get; }
	}
}
