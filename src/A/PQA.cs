/*
 * Alliance settings form: PFF loads an alliance into the name and description inputs, the type and
 * trophy pickers and a symbol carousel, and GVF writes all inputs back into editedAlliance before
 * returning it. PFF must run before GVF, since GVF needs editedAlliance and symbolCarousel; Update
 * drives the carousel each frame once it exists.
 */
using System;
using System.Linq;
using GameLogic.Alliance;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using static A.SymbolConfigurationData;
namespace A
{
	public sealed class PQA : ORA
	{
		[UsedImplicitly]
		[SerializeField]
		private LHA VP;

		[UsedImplicitly]
		[SerializeField]
		private DFF BP;

		[SerializeField]
		[UsedImplicitly]
		private DFF ZP;

		[SerializeField]
		[UsedImplicitly]
		private JYA MP;

		[UsedImplicitly]
		[SerializeField]
		private JYA KZ;

		[UsedImplicitly]
		[SerializeField]
		private ScrollRect AZ;

		[SerializeField]
		[UsedImplicitly]
		private RectTransform FZ;

		[UsedImplicitly]
		[SerializeField]
		private RectTransform IZ;

		private OQF<SymbolClientData, MQA> symbolCarousel;

		[SXF]
		private OWA XS;

		private PlayerAllianceData editedAlliance;
		public override string TrackingId
		{
			get
			{
				return "AllianceSettings";
			}
		}
		public override LHA Frame
		{
			get
			{
				return VP;
			}
		}
		[UsedImplicitly]
		public PlayerAllianceData GVF
		{
			get
			{
				ApplyInputs();
				return editedAlliance;
			}
		}
		public void PFF(PlayerAllianceData alliance)
		{
			KHJ();
			editedAlliance = alliance.I();
			ZP.AF = alliance.Name;
			BP.AF = alliance.Description;
			MP.NFF(Enum.GetNames(typeof(AllianceType)).Length, (int)alliance.Type, delegate(int i)
			{
				MP.SRF(EQF.RA(JQF.NI(IDA.RI(i))));
			});
			// 21 steps of 200; integer division picks the step, so 1000 and 1150 both select step
			// 5.
			KZ.NFF(21, alliance.TrophyRequirement / 200, delegate(int i)
			{
				KZ.YRF(IDA.HI(i).ToString("D"));
			});
			SymbolIdToClientData symbols = XS.CF.I;
			symbolCarousel = new OQF<SymbolClientData, MQA>(symbols, IZ, AZ, FZ, false);
			int symbolIndex = symbolCarousel.UA.FindIndex((XQF<SymbolClientData, MQA> i) => i.Z.Id == alliance.SymbolId);
			// FindIndex gives -1 when no symbol matches SymbolId; Max turns that into the first
			// symbol.
			symbolCarousel.DA(Mathf.Max(symbolIndex, 0));
		}
		private void ApplyInputs()
		{
			editedAlliance.Description = BP.AF;
			editedAlliance.SymbolId = symbolCarousel.TA.Id;
			editedAlliance.Name = MyText.RJ(ZP.AF);
			editedAlliance.Type = IDA.RI(MP.BY);
			editedAlliance.TrophyRequirement = IDA.HI(KZ.BY);
		}
		[UsedImplicitly]
		private void Update()
		{
			if (symbolCarousel != null)
			{
				symbolCarousel.KF();
			}
		}
	}
}
