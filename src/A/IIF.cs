/*
 * Shows the result screen keyed "HeroAscensionResults". ECF stores the hero id and requirement.
 * GMA passes them with this object to the JIF view IG and activates it, and QMA hides it.
 */
using GameLogic.Battle;
using GameLogic.Map;
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
	public sealed class IIF : XTA, ZWF
	{
		[
			SerializeField
		]
		private JIF IG;
		[SXF]
		private OWA KA;
		[SXF]
		private ALA AH;
		[SXF]
		private CTF RC;
		private string heroId;
		private KNF requirement;
		
		public override string LA {
			get { return "HeroAscensionResults"; }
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
		
		public void ECF (string id, KNF ascensionRequirement)
		{
			this.NHF<JIF> (ref IG);
			heroId = id;
			requirement = ascensionRequirement;
		}

		
		public override void GMA ()
		{
			IG.DA (this, heroId, requirement);
			IG.gameObject.SetActive (true);
		}
		
		public override void QMA ()
		{
			IG.gameObject.SetActive (false);
		}

		/// <summary>
		/// While IG.LA is true this returns false without touching IG. Otherwise it calls IG.QA and
		/// reports the request handled.
		/// </summary>
		public override bool DMA()
		{
			if (!IG.LA)
			{
				return false;
			}
			IG.QA();
			return true;
		}
        
		public  void RJI()
		{
			WW.YWF();
		}
		
		public void OMA ()
		{
			if (RC.PFJ == null) {
				WW.AWF ();
				return;
			}
			string id = RC.PFJ.Id;
			string text = id;
			
			if (text == "go_to_province") {
				// The step waits while IG.LA is true, and clears the close callback on IG.XA so
				// only the arrow's action leads on to the level in KA.IF.EC.
				if (IG.LA)
					return;
				
				IG.XA.LF = null;
				WW.BSF (IG.XA.ZFF, delegate {
                    WW.KWF();
					RC.EIJ (false);
					LevelId levelId = KA.IF.EC;
					WW.NYF (levelId);
				}, ArrowPosition.Right, EQF.RA (JQF.PJ (id)), TextAnchor.UpperCenter, true, false);
			}
		}
	}
}
