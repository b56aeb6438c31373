/*
 * Lists a sequence's items in brackets, for example [1, 2, 3].
 */
using System.Collections.Generic;

public static class CollectionExtensions
{
	public static string AsString<T>(this IEnumerable<T> items)
	{
		return "[" + string.Join(", ", items) + "]";
	}
}
