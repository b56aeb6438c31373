/*
 * Extends COO with methods that each take one value (VOO, NI, bool, int and byte arrays,
 * dictionary, list, LB) and methods returning NI, int, byte, dictionary, list, ACO, HB, MCO, RB
 * and YI.
 */
using System.Collections.Generic;

namespace A
{
	public interface AOO: COO
	{
		void MO(VOO value);
		void OZ(NI data);
		void ZZ(bool value);
		void PZ(int[] data);
		void NZ(byte[] data);
		void AZ(System.Collections.IDictionary fields);

		NI VZ();
		int DZ();
		byte GZ();
		System.Collections.IDictionary SZ();
		System.Collections.IList LZ();
		ACO RZ();

		HB HZ();

		MCO LY();

		RB WZ();
		void KZ(System.Collections.IList value);
		void JZ(LB value);
		YI XZ();
	}
}
