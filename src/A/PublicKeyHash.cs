using System.Security.Cryptography;

namespace A
{
	/// <summary>
	/// Hash of a certificate's public key bytes, as the key pins compare it (SHA-256; the pins
	/// check its first 16 bytes).
	/// </summary>
	public static class PublicKeyHash
	{
		public static byte[] Compute( byte[] publicKey )
		{
			using ( SHA256 sha = SHA256.Create() )
			{
				return sha.ComputeHash( publicKey );
			}
		}
	}
}
