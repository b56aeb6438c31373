/*
 * Shows an alliance join-request view under a fixed tracking id: PFF refreshes the view through
 * KHJ and then writes the alliance's name, and HVF returns RF.AF, or RF.JF when AF is null or
 * empty.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
	public sealed class DQA : ORA
	{
		[SerializeField]
		[UsedImplicitly]
		private LHA CF;

		[UsedImplicitly]
		[SerializeField]
		private AYA ZP;

		[UsedImplicitly]
		[SerializeField]
		private DFF RF;

		public override string TrackingId
		{
			get
			{
				return "AllianceRequestJoin";
			}
		}

		public override LHA Frame
		{
			get
			{
				return CF;
			}
		}

		public string HVF
		{
			get
			{
				if (string.IsNullOrEmpty(RF.AF))
				{
					return RF.JF;
				}
				return RF.AF;
			}
		}

		public void PFF(PlayerAllianceData alliance)
		{
			KHJ();
			ZP.KI(alliance.Name);
		}
	}
}
