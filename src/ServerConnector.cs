using System;
using System.Collections.Generic;
using P31RestKit;
using UnityEngine;

/// <summary>
/// The racing game's server as the Facebook login sees it. That server is not in this tree, so a
/// check-in always fails, and no certificate passes the check: no key is pinned for it here.
/// </summary>
public class ServerConnector : MonoBehaviour
{
	public void CheckInWith(string id, string authToken, Action<string, List<FacebookUser>> checkedIn, Action failed)
	{
		failed();
	}

	public class CustomCertificateVerifyer : ICertificateVerifyer
	{
		public bool IsValid(Uri serverUri, X509CertificateStructure[] certs)
		{
			return false;
		}
	}
}
