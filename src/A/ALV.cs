using UnityEngine;
using P31.Meter.LoadScripts;

namespace A
{
	/// <summary>
	/// A screen that the activity stack TER opens (XA) and closes (ZA). PA is its name, EA the
	/// object shown while it is open, DA its category. As a DER it reports them under DER's names
	/// (as the O copies of these screens do).
	/// </summary>
	public abstract class ALV : DER
	{
		public new ILV Status { get; internal set; }

		public abstract string PA { get; }
		public abstract bool RA { get; }
		public abstract bool QA { get; }
		public abstract bool LA { get; }
		public abstract GameObject EA { get; }
		public abstract YLV DA { get; }

		public abstract void XA();
		public abstract void ZA();

		public override string BW => PA;
		public override bool XW => RA;
		public override bool SW => QA;
		public override QER LW => QER.Basic;
		public override GameObject YW => EA;
		public override bool KW => LA;

		public override void NC()
		{
			Status = ILV.BV;
			XA();
		}

		public override void VC()
		{
			Status = ILV.I;
			ZA();
		}
	}
}
