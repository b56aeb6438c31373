/*
 * Drives the screen keyed "HeroAscension" for one hero. ECF must run first, since it resolves IG
 * and stores the hero id that GMA hands to IG with this object before showing it. QMA hides IG.
 * RLF attempts the ascension and routes the result. OMA acts on the step held in RC.PFJ.
 */
using GameLogic;
using GameLogic.Characters;
using GameLogic.Map;
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
	public sealed class FIF : XTA, ZWF
	{
		[
			SerializeField
		]
		private CIF IG;
		[SXF]
		private OWA KA;
		[SXF]
		private ALA AH;
		[SXF]
		private CTF RC;
		private string heroId;
		
		public override string LA {
			get { return "HeroAscension"; }
		}
		
		public override GameObject XMA {
			get { return IG.gameObject; }
		}
		
		public override bool LMA {
			get { return true; }
		}
		
		public WNF NNF {
			get { return AH.RXF; }
		}
		
		public OWA MPA {
			get { return KA; }
		}
		
		public void ECF (string id)
		{
			this.NHF<CIF> (ref IG);
			heroId = id;
		}
		
		public override void GMA ()
		{
			IG.JF (this, heroId);
			IG.gameObject.SetActive (true);
		}
		
		public override void QMA ()
		{
			IG.gameObject.SetActive (false);
		}

		public void RJI()
		{
			WW.YWF();
		}
		
		public void RLF ()
		{
			OperationResult result = AH.RXF.AF.QA (heroId);
			HeroDefinition hero = AH.RXF.AF.YA (heroId);
			HeroConfig heroConfig = KA.PA.Battle.Heroes [hero.Id];
			// The key pairs rarity with the next ascension level, read before AH.RLF runs. For a
			// hero at level 2 the level 3 recipe is used, and the closure below keeps that same
			// requirement.
			RarityAscensionPairId key = new RarityAscensionPairId (heroConfig.Rarity, hero.AscensionLevel + 1);
			KNF requirement = KA.PA.HeroAscension.RecipesByPair [key].CostsByElement [heroConfig.Element];
			switch (result) {
				case OperationResult.Ok:
					AH.RLF (heroId);
					WW.OGF ();
					WW.YWF (delegate {
						WW.SGF (heroId, requirement);
					});
					break;
				case OperationResult.NotEnoughItems:
					WW.WWF ("NotEnoughItems", EQF.RA ("heroascension.insufficientitems.title"), new EQF ("heroascension.insufficientitems.message"));
					break;
				case OperationResult.NotEnoughFood:
					// RLF itself is the callback, so invoking it reruns the whole check and cost
					// lookup.
					WW.YTF (requirement, ResourceType.Food, RLF);
					break;
			}
		}
		
		public void OMA ()
		{
			if (RC.PFJ == null) {
				WW.AWF ();
				return;
			}
			string id = RC.PFJ.Id;
			string text = id;
			// Only the "press_upgrade" step gets an arrow, pointed at IG.get_IF(). Other ids do
			// nothing.
			if (text == "press_upgrade") {
				WW.BSF (IG.get_IF(), delegate {
                    WW.KWF();
					RC.EIJ (false);
				}, ArrowPosition.Right, EQF.RA (JQF.PJ (id)), TextAnchor.UpperCenter, true, false);
			}
		}
	}
}
