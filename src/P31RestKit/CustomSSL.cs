/*
 * Pins the server certificate: a chain is accepted only when the hash of its first certificate's
 * public key starts with the fixed bytes below.
 */
using System;
using A;

namespace P31RestKit
{
	public sealed class CustomSSL : ICertificateVerifyer
	{
		public bool IsValid(Uri serverUri, X509CertificateStructure[] certs)
		{
			if (certs.Length == 0)
				return false;

			X509CertificateStructure cert = certs[0];
			byte[] certBytes = PublicKeyHash.Compute(cert.SubjectPublicKeyInfo.PublicKeyData.GetBytes());

			byte[] pk_c_otg = { 0x7a, 0xa1, 0xd8, 0xc6, 0x38, 0x07, 0x21, 0x0d, 0x33, 0xfb, 0x26, 0xbb, 0x68, 0x09, 0xb6, 0xce };

			// Only the first 16 bytes of the hash are compared, and an empty chain is rejected
			// earlier.
			for (int i = 0; i < pk_c_otg.Length; i++)
			{
				if (certBytes[i] != pk_c_otg[i])
					return false;
			}

			return true;
		}
	}
}
