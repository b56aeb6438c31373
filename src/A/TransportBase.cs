/*
 * Declares POV, a plain struct of one YOV, seven ints, a ulong and a uint. Also declares the OIN
 * callback taking a socket, a packet and extra arguments, and the HVV and OVV interfaces.
 */
namespace A
{
	public struct POV
	{
		public YOV		I;
		public int		Z;
		public int		BV;
		public int		VV;
		public int		NV;
		public int		FV;
		public int		AV;
		public ulong	YV;
		public int		PV;
		public uint		EV;
	}

	public delegate void OIN(KQV socket, MQV packet, params object[] args);

	public interface HVV
	{
		LJ BV();

		byte[] VV { get; }

		void NV();

		bool FV { get; }
	}

	/// <summary>
	/// BV, VV, NV and FV each come in a pair: one overload takes only an MS, and the other adds a
	/// leading XJ. VV writes into i_Output and returns a bool.
	/// </summary>
	public interface OVV
	{
		void Z(YBV i_Context);

		byte[] BV(MS i_CompressionAlgorithm, byte[] i_Buffer);

		byte[] BV(XJ i_CryptographyAlgorithm, MS i_CompressionAlgorithm, byte[] i_Buffer);

		bool VV(byte[] i_Buffer, MS i_CompressionAlgorithm, byte[] i_Output);

		bool VV(XJ i_CryptographyAlgorithm, byte[] i_Buffer, MS i_CompressionAlgorithm, byte[] i_Output);

		OL NV(MS i_CompressionAlgorithm);

		OL NV(XJ i_CryptographyAlgorithm, MS i_CompressionAlgorithm);

		OL FV(MS i_CompressionAlgorithm);

		OL FV(XJ i_CryptographyAlgorithm, MS i_CompressionAlgorithm);

		bool AV(MS i_CompressionAlgorithm);

	}
}
