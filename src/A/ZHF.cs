/*
 * A screen finds a raid opponent, shows it, and starts the battle. ECF sets up a normal raid and
 * VVI sets up a revenge; GMA then requests an opponent, and each request is tagged with an
 * increasing counter. OnOpponentReceived accepts only the newest reply, and only while the screen
 * status is LTA.KA. RTI checks that the team is not empty and that there is energy. It then loads
 * the opponent's heroes in a coroutine before StartBattle. ABI rerolls the opponent, and the
 * dialog handlers route the player back through WW.YWF.
 */
using GameLogic;
using GameLogic.Map;
using GameLogic.Shop;
using Networking.Main;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
namespace A
{
	public sealed partial class ZHF : XTA
	{
		[SerializeField]
		private RaidScreen IG;
		
		[SXF]
		private OWA KA;
		
		[SXF]
		private ALA AH;
		
		[SXF]
		private ServerConnection IA;
		
		[SXF]
		private TQA LS;
		
		[SXF]
		private TopPlayersService ELA;
		
		/// <summary>
		/// The counter holds the id of the latest opponent request, and replies carrying an older
		/// id are dropped.
		/// </summary>
		private int requestCounter;
		
		private LevelId levelId;
		
		private NamedDefinitions opponentTeam;
		
		private int revengeTargetId;
		
		private string opponentName;
		
		private int selectedTeamId;
		
		private bool isRevenge;
		
		private bool refreshViewOnResume;
		
		public override string LA
		{
			get
			{
				return "RaidOpponent";
			}
		}
		
		public override GameObject XMA
		{
			get
			{
				return this.IG.gameObject;
			}
		}
		
		public override bool LMA
		{
			get
			{
				return true;
			}
		}
		
		public WNF NNF
		{
			get
			{
				return this.AH.RXF;
			}
		}
		
		public PlayerAllianceData QNF
		{
			get
			{
				return this.LS.CurrentAlliance;
			}
		}
		
		public OWA MPA
		{
			get
			{
				return this.KA;
			}
		}
		
		public int SelectedTeamId
		{
			get
			{
				return this.selectedTeamId;
			}
			set
			{
				this.selectedTeamId = value;
			}
		}
		
		public bool IsRevenge
		{
			get
			{
				return this.isRevenge;
			}
			private set
			{
				this.isRevenge = value;
			}
		}
		
		public bool RefreshViewOnResume
		{
			get
			{
				return this.refreshViewOnResume;
			}
			set
			{
				this.refreshViewOnResume = value;
			}
		}
		
		public void ECF(LevelId a)
		{
			base.NHF<RaidScreen>(ref this.IG);
			this.levelId = a;
			this.IsRevenge = false;
			// With a null level, the name comes from the current RaidOpponent, if there is one. It
			// is kept so that an empty reply can offer a new search for that named opponent.
			if (LevelId.EqualsImpl(a, null))
			{
				HBF raidOpponent = this.AH.RXF.ZA.RaidOpponent;
				this.opponentName = ((raidOpponent != null) ? raidOpponent.Name : null);
				return;
			}
			this.opponentName = null;
		}
		
		public void VVI(string a, int b)
		{
			base.NHF<RaidScreen>(ref this.IG);
			this.levelId = null;
			this.IsRevenge = true;
			this.revengeTargetId = b;
			this.opponentName = a;
		}
		
		public override void GMA()
		{
			this.IG.AF(this);
			this.IG.FF(true);
			this.IG.KF = false;
			if (this.IsRevenge)
			{
				// A revenge asks for the stored target id, and a normal raid asks for the level
				// with false as the first argument.
				this.AH.ULF(this.revengeTargetId, this.CreateOpponentCallback());
			}
			else
			{
				this.AH.TLF(false, this.levelId, this.CreateOpponentCallback());
			}
			this.IG.gameObject.SetActive(true);
		}
		
		private Action<HBF> CreateOpponentCallback()
		{
			// The counter is incremented before capture; if ABI issues a second request, the first
			// callback still carries 1 while the counter is 2, so it is ignored.
			int num = ++this.requestCounter;
			return delegate(HBF a)
			{
				this.OnOpponentReceived(num, a);
			};
		}
		
		public override void QMA()
		{
			this.IG.gameObject.SetActive(false);
		}
		
		public override void YMA()
		{
			// RF runs on every resume, and JF runs only once after RefreshViewOnResume is set,
			// because the flag is cleared first.
			this.IG.RF();
			if (!this.RefreshViewOnResume)
			{
				return;
			}
			this.RefreshViewOnResume = false;
			this.IG.JF();
		}
		
		private void OnOpponentReceived(int a, HBF b)
		{
			if (base.Status != LTA.KA || a != this.requestCounter)
			{
				return;
			}
			// An empty reply offers a new search when an opponent name is known, and otherwise
			// shows the no-opponent dialog.
			if (b == null)
			{
				if (this.opponentName != null)
				{
					this.KBI(this.opponentName);
				}
				else
				{
					this.WW.WWF("NoOpponentFound", EQF.RA("raids.noopponent.title"), EQF.RA("raids.noopponent.message"), DialogType.DecisionNeeded, new EHA[]
					{
						new EHA("common.ok", new Action(this.OnNoOpponentConfirmed), ZHA.ButtonStyle.Normal, false)
					});
				}
				return;
			}
			this.IG.IF(b);
			// The team is stored for RTI, which loads these heroes before the battle.
			this.opponentTeam = b.Team;
		}
		
		public void RTI()
		{
			if (this.NNF.AF.Teams[this.SelectedTeamId].IsEmpty())
			{
				this.WW.WWF("EmptyTeamSelected", EQF.RA("teamedit.emptyteam.startbattle.title"), EQF.RA("teamedit.emptyteam.startbattle.message"), DialogType.Normal, new EHA[0]);
				return;
			}
			// The check fails when AA() is zero or below. Without a refill item, the button leads
			// to the resources shop tab; with one, it uses that refill.
			if (this.NNF.RF.AA() < 1)
			{
				RefillItemConfig refill = this.NNF.IF.KA(RefillType.PvpEnergy);
				EHA eHA = (refill == null) ? new EHA("button.buyrefill", new Action(delegate
				{
					this.WW.YWF(new Action(delegate
					{
						this.WW.ASF(TabType.ShopResources);
					}));
				}), ZHA.ButtonStyle.Green, false) : new EHA("button.userefill", new Action(delegate
				{
					this.WW.YWF(new Action(delegate
					{
						this.WW.WUF(refill);
					}));
				}), ZHA.ButtonStyle.Normal, false);
				this.WW.YUF("OutOfEnergyPVP", new EHA[]
				{
					eHA
				});
				return;
			}
			base.StartCoroutine(this.MVI(this.opponentTeam, new Action(this.StartBattle)));
		}
		
		public void KBI(string a)
		{
			this.WW.WWF("OpponentOnline", EQF.RA("raids.opponentonline.title"), new EQF("raids.opponentonline.message", a), DialogType.DecisionNeeded, new EHA[]
			{
				new EHA("common.yes", new Action(this.OnSearchNewOpponentConfirmed), ZHA.ButtonStyle.Normal, false),
				new EHA("common.no", new Action(this.OnSearchNewOpponentDeclined), ZHA.ButtonStyle.Normal, false)
			});
		}
		
		public void ABI()
		{
			// A reroll always turns the screen back into a normal raid, even after a revenge.
			this.IsRevenge = false;
			OperationResult operationResult = this.NNF.ZA.EA();
			if (operationResult != OperationResult.Ok)
			{
				if (operationResult != OperationResult.NotEnoughFood)
				{
					Debug.LogError("Unexpected error trying to reroll " + operationResult);
					return;
				}
				MDF mDF = this.NNF.ZA.CA();
				// When there is not enough food, YTF gets ABI as its continuation so the reroll
				// can be retried.
				this.WW.YTF(mDF, mDF.Z, new Action(this.ABI));
				return;
			}
			else
			{
				this.IG.FF(true);
				// The name is cleared, so an empty reply to the reroll shows the no-opponent
				// dialog.
				this.opponentName = null;
				this.AH.TLF(true, this.levelId, this.CreateOpponentCallback());
				return;
			}
		}
		
		public void RJI()
		{
			this.WW.YWF(null);
		}
		
		public void HLI()
		{
			this.WW.BGF(TeamEditType.EditRaidsAttackTeam, null, this.SelectedTeamId);
		}
		
		public void MXI(HeroDefinition a)
		{
			this.WW.LWF(a, true, string.Empty, new EHA[]
			{
				new EHA("button.ok")
			});
		}
		
		public void FBI(string a)
		{
			this.WW.PGF(a, true);
		}
		
		public Sprite IBI()
		{
			return this.KA.AF.KA(this.NNF.QA.AvatarId);
		}
		
		public void JBI(Action<LeaderboardResponse> a)
		{
			this.ELA.EDF(a, null, false);
		}
		
		private void OnNoOpponentConfirmed()
		{
			this.WW.YWF(new Action(this.RJI));
		}
		
		private void StartBattle()
		{
			// In a revenge the level id is null, and the IsRevenge flag goes along with it.
			this.WW.JYF(this.levelId, this.SelectedTeamId, this.IsRevenge);
		}

		/// <summary>
		/// Loads the opponent's heroes one after another and calls onLoaded once all are in.
		/// </summary>
		private IEnumerator MVI(NamedDefinitions team, Action onLoaded)
		{
			var loader = this.KA.VA.FA;
			foreach (HeroDefinition hero in team.HeroDefinitions)
			{
				// Each yielded load finishes before the loop moves on to the next hero.
				yield return loader.EA(hero.Id);
			}
			GVN.I(onLoaded);
		}
		
		private void OnSearchNewOpponentConfirmed()
		{
			this.WW.YWF(new Action(this.ABI));
		}
		
		private void OnSearchNewOpponentDeclined()
		{
			this.WW.YWF(new Action(this.RJI));
		}
	}
}
