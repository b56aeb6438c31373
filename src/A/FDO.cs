using System.IO;

namespace A {
	/// <summary>
	/// Each method writes to the given stream and returns the number of bytes written.
	/// </summary>
	public interface FDO {
		/// <summary>
		/// Remove padding from the decrypted data.
		/// </summary>
		/// <param name="input">Padded data.</param>
		/// <param name="inOff">Start of the padded data.</param>
		/// <param name="length">Length of the padded data.</param>
		/// <param name="output">Output stream</param>
		/// <returns>The number of bytes written</returns>
		int OO( byte[] input, int inOff, int length, Stream output );

		/// <summary>
		/// Takes the same buffer, offset and length arguments as OO.
		/// </summary>
		int YO( byte[] input, int inOff, int length, Stream output );
		int ZO( string txt, Stream output );
	}
}
