/*
 * Keeps a process-wide clock offset. HA stores server time minus client time, after which JA gives
 * server time, and callbacks queued through RA run at that first sync.
 */
using System;
using UnityEngine;

namespace A
{
	public static class OTF
	{
		public static readonly DateTime KA;

        static OTF()
        {
			OTF.KA = new DateTime(2000, 1, 1);
        }

        private static long lastClientTime;

		private static long serverTimeOffset;

		private static event Action syncedCallbacks;

		public static bool ServerTimeSynced
		{
			get;
			private set;
		}

		public static long JA
		{
			get
			{
				return OTF.EA + OTF.serverTimeOffset;
			}
		}

		public static long EA
		{
			get
			{
				return MEA.AA;
			}
		}

		public static float ClientTimePartialSecond
		{
			get;
			private set;
		}

		public static void CA(float deltaTime)
		{
			long clientTime = OTF.EA;
			// Sums frame deltas while EA keeps returning the same value, and resets to 0 when it
			// changes.
			if (OTF.lastClientTime == clientTime)
			{
				OTF.ClientTimePartialSecond += deltaTime;
				return;
			}
			OTF.ClientTimePartialSecond = 0f;
			OTF.lastClientTime = clientTime;
		}

		public static void RA(Action callback)
		{
			if (OTF.ServerTimeSynced)
			{
				callback();
				return;
			}
			OTF.syncedCallbacks += callback;
		}

		public static void HA(long serverTime)
		{
			OTF.serverTimeOffset = serverTime - OTF.EA;
			OTF.ServerTimeSynced = true;
			GVN.I(OTF.syncedCallbacks);
			// The list is cleared after invoking; since ServerTimeSynced stays true, later RA
			// calls run their callback at once.
			OTF.syncedCallbacks = null;
		}
	}
}
