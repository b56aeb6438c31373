/*
 * Shared base of AOO and CCO: a bool getter and setter, PCO and EI accessors, and calls taking
 * source and destination byte ids.
 */
using System;

namespace A
{
	public interface COO
	{
		bool XY();
		void FY(bool value);
		PCO WY();
		EI KY();
		void UY( byte srcId, byte dstId, string msg, Exception exception );
		void TY( byte srcId, byte dstId );
		void QY();
	}
}
