/*
 * Fills one leaderboard row with rank, name and time. A null entry shows "--" placeholders, the
 * local player shows the localized "you" text, and a zero time shows a placeholder time.
 */
using UnityEngine;
using JetBrains.Annotations;
using Prime31;

namespace A
{
	public sealed class ILR : MonoBehaviour
	{
		public ACA I;

		public ACA Z;

		public ACA NR;

		public void RR(GBR entry, int rank)
		{
			string name = (entry != null) ? (entry.MR ? ZXR.VA("social.you", null) : entry.IR) : "--";
			string time = (entry == null || Mathf.Approximately(entry.RR, 0f)) ? "--:--.---" : ZXR.XA(entry.RR);
			this.I.GA = rank + ".";
			this.Z.GA = name;
			this.NR.GA = time;
		}
	}
}
