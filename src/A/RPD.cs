/*
 * Accepts a connection only if NPD.I, applied to the first certificate's IR.AR.MO(), yields a
 * value whose first 16 bytes match a fixed sequence.
 */
using System;

namespace A
{
	public sealed class RPD : PL
	{
		public bool I(Uri uri, PM[] certificates)
		{
			// An empty chain is rejected before any indexing.
			if (certificates.Length == 0) return false;
			var certificate = certificates[0];
			var hash = NPD.I(certificate.IR.AR.MO());
			var index = 0;

			// Checks run in order and stop at the first mismatch; bytes after the sixteenth are
			// not examined.
			if (hash[index++] != 122) return false;
			if (hash[index++] != 161) return false;
			if (hash[index++] != 216) return false;
			if (hash[index++] != 198) return false;
			if (hash[index++] != 56) return false;
			if (hash[index++] != 7) return false;
			if (hash[index++] != 33) return false;
			if (hash[index++] != 13) return false;
			if (hash[index++] != 51) return false;
			if (hash[index++] != 251) return false;
			if (hash[index++] != 38) return false;
			if (hash[index++] != 187) return false;
			if (hash[index++] != 104) return false;
			if (hash[index++] != 9) return false;
			if (hash[index++] != 182) return false;
			if (hash[index++] != 206) return false;

			return true;
		}
	}
}
