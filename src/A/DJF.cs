/*
 * Shows a level's details in a ZJF view and answers that view's button presses. ECF stores the
 * level id first, because CurrentProvince and CurrentLevel look it up from levelId each time they
 * are read. GMA then fills the view from the context's map data and shows it, and QMA hides it and
 * has the view give back its enemy entries. The view calls RTI, ZNF and HQI, and OMA puts a
 * tutorial arrow on the view's SA rect.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace A{
	public sealed class DJF : XTA, ZWF{
		[SerializeField]
		[UsedImplicitly]
		private ZJF IG;

		[SXF]
		private ALA player;

		[SXF]
		private OWA context;

		[SXF]
		private CTF tutorial;

		private GameLogic.Map.LevelId levelId;

		public override string LA{
			get{
				return "LevelInfo";
			}
		}

		public override GameObject XMA{
			get{
				return this.IG.gameObject;
			}
		}

		public override bool LMA{
			get{
				return true;
			}
		}

		public WNF NNF{
			get{
				return this.player.RXF;
			}
		}

		public XNF FTI{
			get{
				return this.context.PA;
			}
		}

		public UXA ZLI{
			get{
				return WW;
			}
		}

		/// <summary>
		/// Looked up again on each read, so it always follows the latest level passed to ECF.
		/// </summary>
		private ProvinceConfiguration CurrentProvince{
			get{
				return this.context.PA.Map.FA(this.levelId.ProvinceId);
			}
		}

		private LevelConfiguration CurrentLevel{
			get{
				return this.context.PA.Map.IA(this.levelId);
			}
		}

		public OWA MPA{
			get{
				return this.context;
			}
		}

		public void ECF(GameLogic.Map.LevelId level){
			this.NHF(ref this.IG);
			this.levelId=level;
		}

		public override void GMA(){
			this.IG.TA(this,this.CurrentProvince,this.CurrentLevel,this.context.VA.OA);
			this.IG.gameObject.SetActive(true);
		}

		public override void QMA(){
			this.IG.gameObject.SetActive(false);
			this.IG.WA();
		}

		public void RTI(){
			this.WW.BGF(TeamEditType.PveBattlePreparation,this.levelId,-1);
		}

		public void ZNF(){
			this.WW.YWF(null);
		}

		/// <summary>
		/// Takes any level id, not only the stored one, and turns it into its battleground sprite
		/// from context.VA.
		/// </summary>
		public Sprite HQI(GameLogic.Map.LevelId level){
			var battlegroundId=this.context.PA.Map.IA(level).BattlegroundId;
			return this.context.VA.MA(battlegroundId).Z;
		}

		/// <summary>
		/// With no tutorial step WW.AWF runs. A step id not listed below changes nothing.
		/// </summary>
		public void OMA(){
			if(this.tutorial.PFJ==null){
				WW.AWF();
				return;
			}
			var stepId=this.tutorial.PFJ.Id;
			switch(stepId){
			case "battle_1_4_info":
			case "battle_1_5_info":
			case "troops_open_team_edit":
			case "newhero_start_team_edit":
			case "start_team_edit":
				WW.BSF(this.IG.SA,this.OnArrowClicked,ArrowPosition.Up,null,TextAnchor.MiddleCenter,true,false);
				break;
			}
		}

		/// <summary>
		/// Runs when the tutorial arrow is pressed. It calls WW.KWF, then passes false to
		/// tutorial.EIJ.
		/// </summary>
		private void OnArrowClicked(){
			WW.KWF();
			this.tutorial.EIJ(false);
		}
	}
}
