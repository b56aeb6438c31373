/*
 * Holds a dictionary of PvP battle results keyed by id and hands it to its FHF view when shown.
 * ECF must run before GMA: it resolves the IG view reference through NHF and stores the results,
 * which GMA then passes to IG.HA before it activates the view. The back handler DMA routes to RTI
 * and returns true.
 */
using System.Collections.Generic;
using UnityEngine;

namespace A
{
	public sealed class AHF : XTA
	{
		[UnityEngine.SerializeField]
		private FHF IG;
		
		[SXF]
		private OWA services;

		private Dictionary<int, PvpBattleResult> results;

		public override string LA // window_type
		{
			get
			{
				return "DefenseResults";
			}
		}

		public override GameObject XMA // window
		{
			get
			{
				return IG.gameObject;
			}
		}

		public override bool LMA
		{
			get
			{
				return true;
			}
		}

		public OWA get_MPA() // cached_services
		{
			return this.services;
		}

		public void ECF(Dictionary<int, PvpBattleResult> results)
		{
			this.NHF<FHF>(ref this.IG);
			this.results = results;
		}

		public override void GMA() // show
		{
			// IG.HA also stores this screen on the view, and the view's OnEnable reads that
			// reference to bind its buttons to RTI, so HA has to run before the SetActive call
			// below.
			IG.HA(this, this.results);
			this.IG.gameObject.SetActive(true);
		}

		public override void QMA() // hide
		{
			this.IG.gameObject.SetActive(false);
		}

		public void RTI()
		{
			WW.YWF(null);
		}

		public void RPF(string id)
		{
			WW.PGF(id, false);
		}

		public override bool DMA()
		{
			this.RTI();
			return true;
		}
	}
}
