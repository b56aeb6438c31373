using System;
using Fabric.Crashlytics;
using UnityEngine;

namespace A
{
	/// <summary>
	/// Log helpers. Everything goes through Unity's log, where the log service picks it up for
	/// Crashlytics and the server.
	/// </summary>
	public static class JLA
	{
		/// <summary>
		/// Debug logging: extra diagnostics are logged only while this is set.
		/// </summary>
		public static bool CDF;

		/// <summary>
		/// Info logs are sent on to the server while this is set.
		/// </summary>
		public static bool RDF = true;

		public static void SDF(string message)
		{
			Debug.Log(message);
		}

		public static void YDF(string message)
		{
			Debug.LogWarning(message);
		}

		/// <summary>
		/// Logs a warning followed by the exception.
		/// </summary>
		public static void GDF(string message, Exception exception)
		{
			Debug.LogWarning(message + ". Exception follows:");
			Debug.LogException(exception);
		}

		/// <summary>
		/// Logs the message and writes it to the Crashlytics log as well.
		/// </summary>
		public static void TDF(string message)
		{
			Debug.Log(message);
			Crashlytics.Log("Log: " + message);
		}
	}
}
