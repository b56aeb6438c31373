/*
 * Stores the arena, position and trophy delta read from the data. VV hands these to a popup whose
 * first callback applies the delta through RY; the second callback passes onComplete whether that
 * ran.
 */
using System;

namespace A
{
	public sealed class YCV : PCV
	{
		private string arena;
		private int position;
		private int trophiesDelta;
		public YCV(ONN data)
		{
			data.DN(ref this.arena, "arena");
			data.DN(ref this.position, "position");
			data.DN(ref this.trophiesDelta, "trophiesDelta");
		}


		public void VV(Action<bool> onComplete)
		{
			ELV popup = GNN.BV<ELV>();
			KCV kcv = GNN.BV<KCV>();
			bool applied = false;
			popup.AF(this.position, this.trophiesDelta, delegate
			{
				kcv.RY(this.trophiesDelta);
				applied = true;
			}, delegate
			{
				GVN.I<bool>(onComplete, applied);
			});
		}
	}
}
