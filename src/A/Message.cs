/*
 * Three interfaces: a string-returning ON, a settable bool QN, and a VV that takes a bool
 * callback.
 */
using System;

namespace A
{
	public interface KFN
	{
		string ON();
	}

	public interface KXV
	{
		bool QN { get; set; }
	}

	public interface PCV
	{
		void VV(Action<bool> callback);
	}
}
