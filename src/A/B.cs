/*
 * Helpers for arrays, enums, dictionary lookups and assertions, plus a fixed-size grid and an
 * empty attribute. Lookup and assertion failures all throw CNF, with an optional message in
 * parentheses appended by HA.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using GameLogicSupport.Json;
using JetBrains.Annotations;
using Support;

namespace A {

public static class XUF {
	/// <summary>
	/// Resets every element to its type's default value; the array's length stays the same.
	/// </summary>
	public static void I<A>(A[] array) {
		Array.Clear(array, 0, array.Length);
	}

	public static int Z(Type type) {
		return Enum.GetNames(type).Length;
	}

	public static string KA(Type type) {
		return type.Name;
	}

	/// <summary>
	/// Keys are the types' simple names, so two types that share a Name make ToDictionary throw
	/// ArgumentException.
	/// </summary>
	public static Dictionary<object, Type> AA(params Type[] types) {
		return types.ToDictionary<Type, object>(KA);
	}

	public static bool FA(object a, object b) {
		return ReferenceEquals(a, b);
	}

	[NotNull]
	public static A IA<A, T1>(T1 key, IDictionary<T1, A> dict) {
		A res;
		if (!dict.TryGetValue(key, out res))
			throw new CNF("Cannot resolve " + typeof(A).Name + " for " + key);
		return res;
	}

	[CanBeNull]
	public static A JA<A, T1>(T1 key, IDictionary<T1, A> dict) where T1 : class {
		var res = default(A);
		if (key != null && !dict.TryGetValue(key, out res))
			throw new CNF("Cannot resolve " + typeof(A).Name + " for " + key);
		return res;
	}

	[NotNull]
	public static List<A> EA<A, T1>(IEnumerable<T1> keys, IDictionary<T1, A> dict) {
		return new List<A>(keys.Select(key => IA(key, dict)));
	}

	[NotNull]
	public static Dictionary<T1, A> CA<A, T1>(IList<T1> keys, IDictionary<T1, A> dict) {
		var result = new Dictionary<T1, A>(keys.Count);
		foreach (var each in keys) {
			result[each] = IA(each, dict);
		}
		return result;
	}

	[NotNull]
	public static Dictionary<string, A> RA<A>(IEnumerable<A> ass, Func<A, string> getName) {
		var result = new Dictionary<string, A>();
		foreach (var a in ass) {
			result[getName(a)] = a;
		}
		return result;
	}

	public static string HA(object message) {
		// For example, HA("x") gives " (x)" and HA(null) gives an empty string, so messages join
		// without a trailing space.
		return message != null ? " (" + message + ")" : string.Empty;
	}

	public static void GA(
		bool condition,
		string message = null) {
		if (!condition)
			throw new CNF("Assertion failed" + HA(message));
	}

	public static void YA(
		bool condition,
		object tag,
		string message = null) {
		if (!condition)
			throw new CNF("Assertion failed: " + tag + HA(message));
	}

	public static void SA<A>(
		A hyp,
		A eq,
		string message = null) {
		if (!Equals(hyp, eq))
			throw new CNF("Assertion failed: " + hyp + "==" + eq + HA(message));
	}

	public static void WA<A>(
		A hyp,
		A neq,
		string message = null) {
		if (Equals(hyp, neq))
			throw new CNF("Assertion failed: " + hyp + "!=" + neq + HA(message));
	}

	public static void TA(string str,
		string message = null) {
		if (string.IsNullOrEmpty(str))
			throw new CNF("Assertion failed" + HA(message));
	}

	public static void UA(
		object value,
		string message = null) {
		if (value == null)
			throw new CNF("Assertion failed" + HA(message));
	}

	public static void OA<A, T1>(
		T1 key,
		IDictionary<T1, A> d,
		string message = null) {
		if (!d.ContainsKey(key)) {
			throw new CNF("Cannot resolve " + typeof(A).Name + " for " + key + HA(message));
		}
	}

	public static void OA<A>(
		A key,
		IList<A> d,
		string message = null) {
		if (!d.Contains(key)) {
			throw new CNF("Cannot resolve " + typeof(A).Name + " for " + key + HA(message));
		}
	}

	public static void XA<A, T1>(
		IEnumerable<T1> keys,
		IDictionary<T1, A> d,
		string message = null) {
		foreach (var each in keys) {
			OA(each, d, message);
		}
	}
}

/// <summary>
/// Fixed rows-by-columns grid whose cells start at default(A); out-of-range indices throw
/// IndexOutOfRangeException.
/// </summary>
public sealed class LUF<A> {
	readonly A[,] cells;

	public LUF(int rows, int cols) {
		cells = new A[rows, cols];
	}

	public A Z(int row, int col) {
		return cells[row, col];
	}

	public A Z(NUF at) {
		// NUF.I is used as the row and NUF.Z as the column.
		return Z(at.I, at.Z);
	}

	public void KA(int row, int col, A value) {
		cells[row, col] = value;
	}

	public void KA(NUF at, A value) {
		KA(at.I, at.Z, value);
	}
}

public sealed class QUF : Attribute {
}

}
