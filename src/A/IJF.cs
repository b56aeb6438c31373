using JetBrains.Annotations;
using UI.Elements;
using UnityEngine;

namespace A
{
	/// <summary>
	/// The hero roster: lists the owned heroes; a tap opens a hero, or picks it for levelling up.
	/// </summary>
	public sealed class IJF : XTA
	{
		[SerializeField]
		[UsedImplicitly]
		private TabContentIaps view;

		[SXF]
		private OWA gameData;

		[SXF]
		private ALA state;

		private bool refreshViewOnResume;

		public override string LA
		{
			get
			{
				return "Heroes";
			}
		}

		public override GameObject XMA
		{
			get
			{
				return view.gameObject;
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
				return state.RXF;
			}
		}

		public OWA MPA
		{
			get
			{
				return gameData;
			}
		}

		public bool RefreshViewOnResume
		{
			get
			{
				return refreshViewOnResume;
			}
			set
			{
				refreshViewOnResume = value;
			}
		}

		public override void GMA()
		{
			NHF(ref view);
			view.Initialize(this);
			RefreshViewOnResume = false;
			view.gameObject.SetActive(true);
		}

		/// <summary>
		/// The list is rebuilt on resume only if something set the flag.
		/// </summary>
		public override void YMA()
		{
			if (!RefreshViewOnResume)
			{
				return;
			}
			RefreshViewOnResume = false;
			view.Refresh();
		}

		public override void QMA()
		{
			view.gameObject.SetActive(false);
		}

		public void RJI()
		{
			WW.YWF(null);
		}

		/// <summary>
		/// Opens team editing.
		/// </summary>
		public void HLI()
		{
			WW.BGF(TeamEditType.OnlyEditTeam);
		}

		/// <summary>
		/// Opens the level-up screen of the owned hero.
		/// </summary>
		public void GLI(string ownedHeroId)
		{
			WW.HGF(ownedHeroId);
		}

		public void MXI(string ownedHeroId)
		{
			HeroDefinition ownedHero = NNF.AF.YA(ownedHeroId);
			WW.LWF(ownedHero, true, ownedHeroId, new EHA("button.ok"));
		}

		/// <summary>
		/// Whether the hero is in one of the teams.
		/// </summary>
		public bool WLI(HeroDefinition hero)
		{
			foreach (var team in NNF.AF.Teams)
			{
				foreach (var member in team.TeamMembers)
				{
					if (NNF.AF.YA(member.OwnedHeroId) == hero)
					{
						return true;
					}
				}
			}
			return false;
		}
	}
}
