/*
 * Extends VVV with setters for compression, cryptography, key parity and keys given as int or byte
 * arrays. It also has getters returning an algorithm, dictionaries, lists and several typed
 * values.
 */
namespace A
{
	public interface PVV : VVV
	{
		void WV(EVV i_CompressionAlgorithm);

		void FF(PJ i_CryptographyAlgorithm);

		void AF(bool i_FixKeyParityBits);

		void IF(int[] i_Key);

		void YF(byte[] i_Key);

		void PF(System.Collections.IDictionary i_Dictionary);

		PJ EF();

		int RF();

		byte HF();

		System.Collections.IDictionary QF();

		System.Collections.IList OF();

		PBV SF();

		DW DF();

		WBV ON();

		LW XF();

		void MF(System.Collections.IList i_List);

		void KF(SW i_Integer);

		AJ ZF();
	}
}
