namespace A {
	/// <summary>
	/// Describes the behaviour of a secured stream.
	/// </summary>
	public interface FCO: ACO {
		/// <summary>
		/// Creates a Hash Message Authentication Code (HMAC) from the given bytes.
		/// </summary>
		/// <param name="data">The data used to generate the HMAC.</param>
		/// <returns>The HMAC from the data.</returns>
		byte[] CO( byte[] data );
	}
}
