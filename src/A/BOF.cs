using System;

namespace A
{
	/// <summary>
	/// Invoke helpers that do nothing when the delegate is null.
	/// </summary>
	public static class BOF
	{
		public static void I(Action action)
		{
			if (action != null)
				action();
		}

		public static void I<T1>(Action<T1> action, T1 arg1)
		{
			if (action != null)
				action(arg1);
		}

		public static void I<T1, T2>(Action<T1, T2> action, T1 arg1, T2 arg2)
		{
			if (action != null)
				action(arg1, arg2);
		}

		public static void I<T1, T2, T3>(Action<T1, T2, T3> action, T1 arg1, T2 arg2, T3 arg3)
		{
			if (action != null)
				action(arg1, arg2, arg3);
		}

		public static void I<T1, T2, T3, T4>(Action<T1, T2, T3, T4> action, T1 arg1, T2 arg2, T3 arg3, T4 arg4)
		{
			if (action != null)
				action(arg1, arg2, arg3, arg4);
		}
	}
}
