/*
 * Extension methods that invoke an Action of zero to four arguments only when the delegate is
 * non-null, so callers can fire a delegate without checking it first.
 */
using System;

namespace A
{
	internal static class GVN
	{
		public static void I(this Action action)
		{
			action?.Invoke();
		}

		public static void I<T1>(this Action<T1> action, T1 arg1)
		{
			action?.Invoke(arg1);
		}

		public static void I<T1, T2>(this Action<T1, T2> action, T1 arg1, T2 arg2)
		{
			action?.Invoke(arg1, arg2);
		}

		public static void I<T1, T2, T3>(this Action<T1, T2, T3> action, T1 arg1, T2 arg2, T3 arg3)
		{
			action?.Invoke(arg1, arg2, arg3);
		}

		public static void I<T1, T2, T3, T4>(this Action<T1, T2, T3, T4> action, T1 arg1, T2 arg2, T3 arg3, T4 arg4)
		{
			action?.Invoke(arg1, arg2, arg3, arg4);
		}
	}
}
