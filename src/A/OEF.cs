/*
 * Backs the panel whose LA key is "Summon"; its LMA reports true. ECF stores the completion
 * callback, clears isComplete and binds the items into the view IG. VQI invokes that callback
 * through GVN.I, sets isComplete and calls IG.LF. YMA calls WW.YWF(null) only after completion,
 * and DMA runs VQI and returns true.
 */
using System;
using System.Collections.Generic;
using GameLogic;
using GameLogic.Battle;
using GameLogic.Shop;
using UnityEngine;
using JetBrains.Annotations;

namespace A
{
	public sealed class OEF : XTA
	{
		[SerializeField, UsedImplicitly]
		private MEF IG;
		[SXF]
		private ALA eventManager;
		[SXF]
		private OWA gameController;
		private Action onComplete;
		private bool isComplete;
		
		public override string LA
		{
			get
			{
				return "Summon";
			}
		}
		
		public override GameObject XMA
		{
			get
			{
				return IG.gameObject;
			}
		}
		
		public OWA FTI
		{
			get
			{
				return gameController;
			}
		}
		
		public override bool LMA
		{
			get
			{
				return true;
			}
		}
		
		public void ECF(List<CatalogueEntity> items, Action cb)
		{
			NHF(ref IG);
			onComplete = cb;
			isComplete = false;
			IG.CF(this, items);
		}
		
		public override void GMA()
		{
			XMA.SetActive(true);
			IG.RF();
		}
		
		public override void QMA()
		{
			XMA.SetActive(false);
		}
		
		public override void YMA()
		{
			if (isComplete)
			{
				WW.YWF(null);
			}
		}
		
		public override bool DMA()
		{
			IG.LF();
			VQI();
			return true;
		}
		
		public void VQI()
		{
			GVN.I(onComplete);
			isComplete = true;
			IG.LF();
		}
		
		/// <summary>
		/// This is the same rule as LEF.BQI: only a hero whose origin equals the active
		/// constraint's id returns true.
		/// </summary>
		public bool BQI(CatalogueEntity item)
		{
			var constraint = eventManager.RXF.TF;
			if (constraint == null || item.Type != EntityType.Hero)
			{
				return false;
			}
			
			var hero = gameController.PA.Battle.Heroes[item.Id];
			return hero.Origin == constraint.Id;
		}
	}
}
