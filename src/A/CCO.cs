/*
 * Extends COO with a mutable HostNames list, two NI properties, a CY flag, and methods reading or
 * setting int arrays, byte arrays, dictionaries, NI, int and byte values.
 */
using System.Collections;
using System.Collections.Generic;

namespace A
{
	public interface CCO: COO
	{
		List<string> HostNames { get; set; }

		void MO(OCO value);
		GOO BO();
		NI EO { get; }
		NI IO { get; }

		bool CY { get; }
		int[] PY();
		byte[] NY();
		IDictionary OY();

		void ZY(NI value);
		void AY(byte[] value);
		void VY(int value);
		void DY(byte value);
		void GY(IDictionary value);

		void SY(IList value);

		MCO LY();

		MI RY();
		IList HY();
		void JY(YI value);
	}
}
