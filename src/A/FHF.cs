/*
 * Defense results view: it builds a scrolling list with one FGF row per battle result and sums the
 * trophy deltas into a header whose colour and text say won or lost. It also wires its close
 * controls to the owning AHF screen. HA must run before the GameObject is enabled, because
 * OnEnable reads the stored screen. After that, Update drives the list's per-frame work through
 * KF.
 */
using System;
using System.Collections.Generic;
using Support;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	public sealed class FHF : MonoBehaviour
	{
		[JetBrains.Annotations.UsedImplicitly]
		[UnityEngine.SerializeField]
		private LRA Z;

		[UnityEngine.SerializeField]
		[JetBrains.Annotations.UsedImplicitlyAttribute]
		private RectTransform AA;

		[JetBrains.Annotations.UsedImplicitlyAttribute]
		[UnityEngine.SerializeField]
		private RectTransform KA;

		[JetBrains.Annotations.UsedImplicitlyAttribute]
		[UnityEngine.SerializeField]
		private XHA EA;

		[JetBrains.Annotations.UsedImplicitlyAttribute]
		[UnityEngine.SerializeField]
		private ScrollRect FA;

		[UnityEngine.SerializeField]
		[JetBrains.Annotations.UsedImplicitlyAttribute]
		private AYA IA;

		[UnityEngine.SerializeField]
		[JetBrains.Annotations.UsedImplicitlyAttribute]
		private NGA JA;

		private OQF<FGF, RaidListScreen> resultList;

		private AHF screen;

		[JetBrains.Annotations.UsedImplicitly]
		private void OnEnable()
		{
			// The EA click and Z's TF callback both go to the screen's RTI, so screen must already
			// be set by HA.
			this.EA.LF = this.screen.RTI;
			this.Z.TF = new Action(this.screen.RTI);
			ChameleonUtil.SA(this.EA, 1f);
			this.Z.DF(1f);
		}

		[JetBrains.Annotations.UsedImplicitly]
		private void Update()
		{
			// resultList is null until HA runs, so Update does nothing before the first call.
			if (this.resultList != null)
			{
				this.resultList.KF();
			}
		}

		public void HA(AHF screen, Dictionary<int, PvpBattleResult> results)
		{
			this.screen = screen;
			// Deltas are summed over all results; for example −12 and +5 give −7, which shows in
			// the error colour with the lost text. A total of zero counts as won.
			int trophyDelta = 0;
			var list = new List<KeyValuePair<string, FGF>>();
			foreach (var pair in results)
			{
				PvpBattleResult result = pair.Value;
				int id = pair.Key;
				// Each row is keyed by the result id as a string and gets the screen's RPF as its
				// string callback.
				list.Add(new KeyValuePair<string, FGF>(id.ToString(), new FGF(result, this.screen.get_MPA().AF, id, new Action<string>(this.screen.RPF), true)));
				trophyDelta += result.TrophyDelta;
			}
			// Each HA call builds a new list that replaces the previous one.
			this.resultList = new OQF<FGF, RaidListScreen>(list, this.AA, this.FA, this.KA, true);
			this.JA.NFF(GameLogic.ResourceType.Trophies, trophyDelta, false, true);
			this.JA.ARF((trophyDelta < 0) ? TextColor.Error : TextColor.SuccessDefault);
			this.IA.VF(EQF.RA((trophyDelta < 0) ? "defenseresults.result.youlost" : "defenseresults.result.youwon"));
		}
	}
}
