using System;
using System.Collections.Generic;
using Networking.Main;
using UnityEngine;

namespace A
{
	/// <summary>
	/// Log event tracker: while enabled, log lines become client events for the server.
	/// </summary>
	public static class QOF
	{
		public static bool HRJ;

		public static void SRJ( LogType type, string message, string stackTrace = null )
		{
			if ( !HRJ )
			{
				return;
			}
			Dictionary<string, string> details = null;
			if ( !string.IsNullOrEmpty( stackTrace ) )
			{
				details = new Dictionary<string, string> { { "stackTrace", stackTrace } };
			}
			long now = ( DateTime.UtcNow.Ticks - 621355968000000000L ) / 10000L;
			ClientEventQueue.Instance.Add( new ClientEvent( "log", type.ToString(), now, message, details ) );
		}
	}
}
