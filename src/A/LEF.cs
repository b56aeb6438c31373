/*
 * Backs the panel whose LA key is "SummonClaim". ECF binds the catalogue items into the view IG
 * and keeps the hero definitions, which MQI later searches by id. GMA and QMA show and hide the
 * view's game object, and LMA reports false. OMA drives the tutorial: it acts only in status KA,
 * chooses a claim step from the tutorial's current product id, and passes IG.EA.ZFF to WW.BSF
 * together with a completion callback.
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
	public sealed class LEF : XTA, ZWF
	{
		[SerializeField, UsedImplicitly]
		private NEF IG;
		[SXF]
		private OWA gameController;
		[SXF]
		private CTF tutorialManager;
		[SXF]
		private POF screenService;
		[SXF]
		private ALA eventManager;
		private List<HeroDefinition> summonedEntities;
		
		public override string LA
		{
			get
			{
				return "SummonClaim";
			}
		}
		
		public override GameObject XMA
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
				return false;
			}
		}
		
		public void ECF(List<CatalogueEntity> items, List<HeroDefinition> entities)
		{
			// IG is passed by reference to NHF before CA binds the items, so NHF may replace it
			// first; summonedEntities is overwritten on every call.
			NHF(ref IG);
			IG.CA(items, gameController, this);
			
			summonedEntities = entities;
		}
		
		public override void GMA()
		{
			XMA.SetActive(true);
		}
		
		public override void QMA()
		{
			XMA.SetActive(false);
		}
		
		public void ZNF()
		{
			WW.YWF(null);
		}
		
		public void MQI(string instanceId)
		{
			// ECF must run first, or summonedEntities is still null and Find throws. When no
			// definition has this id, Find returns null and that null goes on to WW.LWF.
			var item = summonedEntities.Find(tmfData => tmfData.Id == instanceId);
			WW.LWF(item, true, string.Empty, new EHA[] { new EHA((object)"button.ok") });
		}
		
		public void KDI(string itemId)
		{
			// The troop state is built from the id alone at level 1; it is not looked up.
			var data = new TroopState {Id = itemId, Level = 1};
			WW.QWF(data, true);
		}
		
		public bool BQI(CatalogueEntity item)
		{
			var constraint = eventManager.RXF.TF;
			// Returns false when no constraint is active or the item is not a hero; otherwise the
			// hero's origin must equal the constraint id.
			if (constraint == null || item.Type != EntityType.Hero)
			{
				return false;
			}
			
			var hero = gameController.PA.Battle.Heroes[item.Id];
			return hero.Origin == constraint.Id;
		}
		public void OMA()
		{
			if (Status != LTA.KA)
			{
				return;
			}
			
			// With no current tutorial product, WW.AWF is called and no step is set up.
			if (tutorialManager.PFJ == null)
			{
				WW.AWF();
				return;
			}
			
			var heroProductId = tutorialManager.PFJ.Id;
			// An unknown product id matches no case, so nothing happens. The troop case skips
			// IG.HA(), unlike the other two. Each case clears IG.EA.LF, dropping any action stored
			// there, before WW.BSF gets the step.
			switch (heroProductId)
			{
			case "summon_great_collect":
				IG.HA();
				IG.EA.LF = null;
				WW.BSF(IG.EA.ZFF, CompleteClaimStep, ArrowPosition.None, (EQF)null, TextAnchor.MiddleCenter, true, false);
				break;
			case "summon_hero_collect":
				IG.HA();
				IG.EA.LF = null;
				WW.BSF(IG.EA.ZFF, CompleteHeroClaimStep, ArrowPosition.None, (EQF)null, TextAnchor.MiddleCenter, true, false);
				break;
			case "troops_claim_summon":
				IG.EA.LF = null;
				WW.BSF(IG.EA.ZFF, CompleteTroopClaimStep, ArrowPosition.None, (EQF)null, TextAnchor.MiddleCenter, true, false);
				break;
			}
		}
		
		/// <summary>
		/// This is the shared tail of all three callbacks. The hero and troop variants each make
		/// one extra WW call and then run this.
		/// </summary>
		private void CompleteClaimStep()
		{
			WW.KWF();
			tutorialManager.EIJ(false);
		}
		
		private void CompleteHeroClaimStep()
		{
			WW.VYF(null);
			CompleteClaimStep();
		}
		
		private void CompleteTroopClaimStep()
		{
			WW.DYF(null, false, null);
			CompleteClaimStep();
		}
	}
}
