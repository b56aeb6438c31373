namespace A {
	/// <summary>
	/// A simple interface for encrypting and decrypting data.
	/// </summary>
	public interface LOO
	{
		/// <summary>
		/// Load a cipher key pair from the given buffer.
		/// </summary>
		void I( NCO data );

		/// <summary>
		/// Encrypt data by using the given public key.
		/// </summary>
		byte[] CO( UH key, byte[] data );

		/// <summary>
		/// Encrypt data by using the given public key.
		/// </summary>
		byte[] CO( WI ks, UH key, byte[] data );

		/// <summary>
		/// Decrypt data by using OWN private key.
		/// </summary>
		bool OO( byte[] cipher, UH key, byte[] plain );

		/// <summary>
		/// Decrypt data by using OWN private key.
		/// </summary>
		bool OO( WI ks, byte[] cipher, UH key, byte[] plain );

		/// <summary>
		/// Get the most probable hash algorithm which the <paramref name="key"/> using.
		/// </summary>
		HW YO( UH key );
		/// <summary>
		/// The overloads that take WI use that key store instead of the default one.
		/// </summary>
		HW YO( WI ks, UH key );

		/// <summary>
		/// Get the most prefered hash algorithm for the <paramref name="key"/>.
		/// </summary>
		HW ZO( UH key );
		/// <summary>
		/// Same WI variant as for YO.
		/// </summary>
		HW ZO( WI ks, UH key );

		/// <summary>
		/// Determines whether the key pair is exists or not.
		/// </summary>
		bool PO( UH key );
	}
}
