using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace A
{
	public sealed class HGF : MonoBehaviour
	{
		[SerializeField, UsedImplicitly]
		private EGA I;
		public event Action FA;
		[SerializeField, UsedImplicitly]
		private List<HeroesOnlyTeam> Z;
		[SerializeField, UsedImplicitly]
		private List<GameObject> KA;
		private WNF profile;
		public int SelectedTeamId
		{
			get;
			private set;
		}
		public void JA(List<QMF> teams, int selectedTeamId, WNF playerProfile, Action<HeroDefinition> onHeroClicked)
		{
			this.profile = playerProfile;
			// teams[i] is paired with Z[i] by position, so Z needs at least as many entries as
			// teams.
			for (int i = 0; i < teams.Count; i++)
			{
				this.SetupTeam(i, teams[i], onHeroClicked);
			}
			this.I.XA(new Action<int>(this.OnTeamSelected));
			this.I.QA(selectedTeamId);
		}
		private void OnTeamSelected(int teamId)
		{
			this.SelectedTeamId = teamId;
			for (int i = 0; i < this.KA.Count; i++)
			{
				GameObject gameObject = this.KA[i];
				gameObject.SetActive(teamId == i);
			}
			GVN.I(this.FA);
		}
		private void SetupTeam(int index, QMF team, Action<HeroDefinition> onHeroClicked)
		{
			HeroesOnlyTeam heroesOnlyTeam = this.Z[index];
			for (int i = 0; i < heroesOnlyTeam.Heroes.Count; i++)
			{
				AGA heroSlot = heroesOnlyTeam.Heroes[i];
				TeamMember member = team.TeamMembers[i];
				heroSlot.HJF = member.AA;
				// A member with AA set gets an empty slot with no click handler; otherwise the
				// owned hero is looked up, and because hero is declared inside the loop each click
				// delegate passes its own slot's hero.
				if (member.AA)
				{
					heroSlot.CJF = null;
					heroSlot.LF = null;
				}
				else
				{
					HeroDefinition hero = this.profile.AF.YA(member.OwnedHeroId);
					heroSlot.CJF = hero;
					heroSlot.LF = delegate
					{
						GVN.I<HeroDefinition>(onHeroClicked, hero);
					};
				}
			}
		}
		[Serializable]
		private sealed class HeroesOnlyTeam
		{
			public List<AGA> Heroes;
		}
	}
}
